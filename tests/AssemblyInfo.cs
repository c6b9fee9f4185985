using Xunit;

// The game keeps its state in statics (MainManager, ItemDataBase, NetworkServer...): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BuildComponentPreConstructionWall : BuildComponentPre
{
    public BuildWallInfoSingle BuildWallInfoSingle;
    public BuildComponentPreConstructionWall() // No init because want to deserialize from game save // maybe over coroutine
    {
        // The info object is created in the constructor so that a loaded save can fill it without
        // Init.
        BuildWallInfoSingle = new BuildWallInfoSingle();
    }
}

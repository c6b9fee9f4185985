/*
 * A build component that reports its setup and its destruction to the end-event manager. Its save
 * holds no data and loading restores nothing; Type and DemoState are fields this class does not
 * read.
 */
using UnityEngine;
public class BuildComponentColonyStone : BuildComponent {

	public enum TYPE {
		COLONY_STONE = 0,
		DEMOMONUMENT = 1
	}

	public TYPE Type;
	public AIEndEventManager.DEMO_STATE DemoState;
	public BuildComponentColonyStone() {
		
	}

	public void InitBuildComponentColonyStone() {
		AIEndEventManager.OnBuildComponentDemoMonumentProgressServer(this);
	}

    public void LoadBuildComponentColonyStone(SaveBuildComponentColonyStone save) {

    }

    public SaveBuildComponentColonyStone SaveBuildComponentColonyStone() {
		return new SaveBuildComponentColonyStone();
    }

    public override void DestroyBuildComponent(long timeStamp) {
        base.DestroyBuildComponent(timeStamp);

		AIEndEventManager.OnBuildComponentDemoMonumentDestroyed(this);
    }
}

/*
 * A wall slot component whose init and load are empty and whose save returns an empty object.
 */
using UnityEngine;

public class BuildComponentCooling : BuildComponentWallSlotComponent {

    public BuildComponentCooling() {

    }


    public void InitBuildComponentCooling() {
        
    }

    public void Load(SaveBuildComponentCooling save) {

    }

    public SaveBuildComponentCooling Save() {
        return new SaveBuildComponentCooling();
    }

}

/*
 * Ensures one Overlord exists by instantiating the "_Overlord" resource when none is active or
 * found in the scene.
 */
using UnityEngine;
using ObleDor.Data;

public class Overlord : Singleton<Overlord>{
    public static void Validate() {
        if(!IsActive && null==FindObjectOfType<Overlord>() ) {
            Instantiate(Resources.Load("_Overlord"));
        }
    }
}

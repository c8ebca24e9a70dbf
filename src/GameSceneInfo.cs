/*
 * Maps game scenes to Unity scene names and the departments each scene manages, stored in a
 * ScriptableObject library created from the asset menu. Both lookups scan the serialized array in
 * order, one by scene enum and one by scene name.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

[System.Serializable]
public class GameSceneInfo
{
    public GameScene gameScene;
    public string sceneName;
    public List<Department> managingDepartments;
}


[CreateAssetMenu(menuName = "Libary/GameSceneLibrary", fileName = "GameSceneInfoLibrary")]
public class GameSceneInfoLibrary : Library<GameSceneInfoLibrary>
{
    public static GameScene[] DefaultCustomerScenes = new GameScene[]
    {
        GameScene.GroceryDryGoods,
        GameScene.LawnGarden,
        GameScene.Electronics,
        GameScene.Apparel
    };
    [SerializeField] private GameSceneInfo[] scenes;
    /// <summary>
    /// Returns false with a null out value when no entry matches; when entries repeat, the earliest
    /// one in the array wins.
    /// </summary>
    public bool GetSceneInfo(GameScene storeSection, out GameSceneInfo retSceneInfo)
    {
        for(int i = 0; i < scenes.Length; i++)
        {
            GameSceneInfo gSI = scenes[i];
            if(gSI.gameScene == storeSection)
            {
                retSceneInfo = gSI;
                return true;
            }
        }
        retSceneInfo = null;
        return false;
    }
    public bool GetSceneInfo(string sceneName, out GameSceneInfo retSceneInfo)
    {
        for (int i = 0; i < scenes.Length; i++)
        {
            GameSceneInfo gSI = scenes[i];
            if (gSI.sceneName == sceneName)
            {
                retSceneInfo = gSI;
                return true;
            }
        }
        retSceneInfo = null;
        return false;
    }
}

using UnityEngine;

// The menu scene "MapModeling" (build index 1), the park seen behind the menus and lobbies: its sun,
// which the low-quality lighting setting switches. The menus themselves come from "Main"; opened
// without them, its manager spawner makes them.
public static class MenuScene
{
    public static void Build()
    {
        // the scene's lighting: the ambient intensity the low-quality lighting setting starts from
        RenderSettings.ambientIntensity = 2;
        new GameObject("ManagerSpawner").AddComponent<SpawnManagerObject>().managerObject = Prefabs.Managers;
        new GameObject("Sun").AddComponent<Light>().gameObject.AddComponent<Sun>();
    }
}

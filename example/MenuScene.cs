using UnityEngine;

// The menu scene "MapModeling" (build index 1), the park seen behind the menus and lobbies: its sun,
// which the low-quality lighting setting switches. The menus themselves come from "Main".
public static class MenuScene
{
    public static void Build()
    {
        GameObject sun = new GameObject("Sun");
        sun.AddComponent<Light>();
        sun.AddComponent<Sun>();
    }
}

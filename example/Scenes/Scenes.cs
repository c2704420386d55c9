// What Unity's build settings and project settings hold: the scenes, the layer names, the script execution order.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        B.Reset();
        EngineHost.RegisterScene("Main Menu", MainMenuScene.Build);
        EngineHost.RegisterScene("Whispering Meadows", WhisperingMeadows.Scene);
        EngineHost.RegisterScene("Place of Cultivation", PlaceOfCultivation.Scene);
        EngineHost.RegisterScene("Castle Mystery", CastleMystery.Scene);

        string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", "Ground", "Player", "Enemy", "UnableSelect", "Ceiling" };
        for (int i = 0; i < layers.Length; i++)
            if (layers[i] != null) EngineHost.SetLayerName(i, layers[i]);

        // managers wake before the scripts that read their instance; the options listen to their toggles before SaveManager loads the data,
        // which comes before other Starts
        System.Type[] order = { typeof(Options_UI), typeof(SaveManager), typeof(UI), typeof(PlayerManager), typeof(SkillManager), typeof(InGame_UI), typeof(EnemyManager),
            typeof(Inventory), typeof(GameManager), typeof(NaturalManager), typeof(EffectCoolDownManager), typeof(AudioManager), typeof(Talk_UI) };
        for (int i = 0; i < order.Length; i++)
            EngineHost.SetExecutionOrder(order[i], -100 + i * 5);
    }
}

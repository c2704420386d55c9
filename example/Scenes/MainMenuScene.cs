// "Main Menu": the title screen with its three save slots, the delete window and the scrolling background.
using UnityEngine;
using UnityEngine.UI;

public static class MainMenuScene
{
    public static void Build()
    {
        // The menu does not go through Level.Build, so it makes its own SaveManager and
        // AudioManager here, the latter by the same Audio method that Managers.Build uses for
        // every level.
        B.Add<SaveManager>(B.Obj("SaveManager"), ("encryptData", false));
        Audio(B.Obj("AudioManager"));
        var cam = B.Obj("Main Camera");
        // Unity's Camera.main looks a camera up by the "MainCamera" tag, so the tag is set along
        // with the Camera component.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();

        // The values 960 and 540 are exactly half of 1920 and 1080, the canvas's own size.
        var canvas = B.UI("Canvas", null, 960, 540, 1920, 1080);
        var background = B.UI("Background", canvas, 0, 0, 1920, 1080);
        // Three strips of height 360 fill the 1080 height. For i = 0, 1, 2 the y values are 360, 0
        // and -360, the names are Strip1, Strip2 and Strip3, and the backgroundMoveSpeed values
        // are 40, 80 and 120, so each lower strip gets a larger value.
        for (int i = 0; i < 3; i++)
            B.Add<MainMenuBackground>(B.Image(background, "Strip" + (i + 1), 0, 360 - i * 360, 1920, 360).gameObject, ("backgroundMoveSpeed", 40f * (i + 1)));

        var menu = B.UI("MainMenu", canvas, 0, 0, 1920, 1080);
        // The MainMenu_UI component is added before the buttons because its ShowArchives and
        // ExitGame methods are handed to them as click handlers.
        var ui = menu.AddComponent<MainMenu_UI>();
        var player = B.Image(menu, "Player", 600, -350, 120, 120);
        var tittle = B.Image(menu, "Tittle", 0, 300, 800, 200);
        var archivesButton = B.UI("StartGame", menu, 0, -100, 300, 80);
        B.Button(archivesButton, "Button", ui.ShowArchives, "Start Game");
        var exitButton = B.UI("ExitGame", menu, 0, -200, 300, 80);
        B.Button(exitButton, "Button", ui.ExitGame, "Exit Game");

        var archives = B.UI("Archives", menu, 0, 0, 1200, 900);
        // The loop runs from 1, so the y values 400 - i * 250 are 150, -100 and -350. The file
        // names are save1.json, save2.json and save3.json, one per slot.
        for (int i = 1; i <= 3; i++)
        {
            var slot = B.UI("Slot" + i, archives, 0, 400 - i * 250, 1000, 200);
            slot.AddComponent<Image>();
            // Each slot gets a HasData child with Time and Scene texts and a NotHasData child with
            // "Empty", and both are handed to its SaveFileSlot.
            var hasData = B.UI("HasData", slot);
            B.Text(hasData, "Time");
            B.Text(hasData, "Scene", "", 0, -40);
            var notHasData = B.UI("NotHasData", slot);
            B.Text(notHasData, "Text", "Empty");
            // The SaveFileSlot must exist before the Delete button is made, because its
            // ShowCheckDeleteWindow method is that button's handler.
            var saveSlot = B.Add<SaveFileSlot>(slot, ("fileName", "save" + i + ".json"), ("hasDataShow", hasData), ("notHasDataShow", notHasData));
            B.Button(slot, "Delete", saveSlot.ShowCheckDeleteWindow, "Delete");
        }

        var checkDelete = B.UI("CheckDeleteWindow", menu, 0, 0, 600, 300);
        // The CheckDeleteWindow_UI is added before Confirm and Cancel for the same reason: its
        // methods are their handlers.
        var window = checkDelete.AddComponent<CheckDeleteWindow_UI>();
        B.Text(checkDelete, "Text", "Delete this save?", 0, 60);
        B.Button(checkDelete, "Confirm", window.ConfirmDelete, "Confirm");
        B.Button(checkDelete, "Cancel", window.CancelDelete, "Cancel");
        // The window is switched off only after its children and buttons exist, so it starts
        // hidden.
        checkDelete.SetActive(false);

        var darkScreen = B.Image(menu, "DarkScreen", 0, 0, 1920, 1080);
        // An alpha of 0 makes the dark screen fully transparent at first.
        darkScreen.color = new Color(0, 0, 0, 0);
        B.Anim(darkScreen.gameObject, ("FadeIn", 1f, false, null));

        // The references are gathered last because each object they name exists only after the
        // steps above. initSceneName names the level that Props.Build fills.
        B.Set(ui, ("initSceneName", "Whispering Meadows"), ("player", player.gameObject), ("darkScreen", darkScreen.gameObject),
            ("tittle", tittle.gameObject), ("showArchivesButtonParent", archivesButton), ("showExitGameButtonParent", exitButton),
            ("archivesParent", archives), ("audioMixer", B.Mixer()), ("checkDeleteWindow", window));
    }

    /// <summary>AudioManager with its silent sound sources: 32 sfx, 6 bgm, 2 ambient, the failed bgm.</summary>
    public static AudioManager Audio(GameObject go)
    {
        // Managers.Build reads this array back and changes entries 5, 6 and 18, so the count of 32
        // and the order of the entries must stay as they are.
        var sfxs = new AudioSource[32];
        for (int i = 0; i < sfxs.Length; i++) sfxs[i] = B.Sound(go, "SFX" + i);
        var bgms = new AudioSource[6];
        for (int i = 0; i < bgms.Length; i++) bgms[i] = B.Sound(go, "BGM" + i, 120);
        var ambinets = new AudioSource[2];
        for (int i = 0; i < ambinets.Length; i++) ambinets[i] = B.Sound(go, "Ambinet" + i, 60);
        // The method returns the AudioManager so that a caller can reach its sfxs array
        // afterwards.
        return B.Add<AudioManager>(go, ("sfxMinDistance", 15f), ("sfxs", sfxs), ("bgms", bgms), ("ambinets", ambinets),
            ("failedBGM", B.Sound(go, "FailedBGM", 10)));
    }
}

/*
 * Drives the game, one counted frame at a time, to check its input, camera, audio, debug tools and
 * helper classes. Each test boots or starts a game through the GameTest helpers. It then acts
 * through gestures, UI callbacks or direct calls, runs frames with GameHost.Run, and asserts on
 * scene objects, PlayerPrefs, the audio mixer, files on disk or profile scores. Private fields are
 * read and written by name through Get and Set, so renaming a serialized field breaks these tests.
 * Audio volumes live in static AudioManager state that lasts beyond one test, so the volume test
 * puts them back at full when it ends.
 */
using System.Reflection;
using DigitalRubyShared;
using ObleDor.Audio;
using ObleDor.Data;
using ObleDor.Event;
using ObleDor.Math;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using AudioType = ObleDor.Audio.AudioType;

/// <summary>Walk and camera, volumes, audio, debug panel, the library parts, and the rules of the own classes.</summary>
public class SystemsTests : GameTest
{
    /// <summary>
    /// Builds an in-memory audio asset whose clip has the given name and a 10-second length, so
    /// tests can tell tracks apart by clip name.
    /// </summary>
    static AudioAsset Asset(string clip, AudioType type)
    {
        var asset = ScriptableObject.CreateInstance<AudioAsset>();
        asset.audioClip = new AudioClip { name = clip, length = 10f };
        asset.audioType = type;
        return asset;
    }

    [Fact]
    public void PlayerWalksToAPointAndTheCameraFollowsPansZoomsAndTurns()
    {
        PlayNewGame(Department.LawnGarden); // no controls tutorial
        Assert.Equal(PlayState.GameStatePlay, State);
        var player = Find<PlayerCharacter>();
        var camera = Find<ZoomPanRotateCamera>();
        // A tap right of and above the screen's centre: the floor point under it, ahead and to the right.
        var tap = new Vector3(Screen.width * 0.7f, Screen.height * 0.6f, 0f);
        var ray = Camera.main.ScreenPointToRay(tap);
        // Intersects the tap's ray with the floor plane y = 0: stepping back along the direction
        // by origin.y / direction.y leaves target.y at exactly zero.
        var target = ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
        Assert.True(target.x > 1f && target.z > 1f);
        var gestures = FingersScript.Instance.Gestures;
        // Ending the one tap recognizer at the tap's coordinates is what the touch input would do,
        // and the player's walk starts from it.
        gestures.OfType<TapGestureRecognizer>().Single().Update(GestureRecognizerState.Ended, tap.x, tap.y, 0f, 0f);
        GameHost.Run(300);
        // After 300 frames the player must stand within 0.1 units of the floor point. The
        // following camera's x must lie from 0.5 below to 0.1 above the target's x.
        Assert.True(Vector3.Distance(target, player.transform.position) < 0.1f);
        Assert.InRange(camera.transform.position.x, target.x - 0.5f, target.x + 0.1f);

        var before = camera.transform.position;
        // A 30-pixel horizontal drag, sent while the pan recognizer is still executing.
        gestures.OfType<PanGestureRecognizer>().Single().Update(GestureRecognizerState.Executing, 0f, 0f, 30f, 0f);
        GameHost.Run(10);
        // Dragging moves the camera and stops it following the player.
        Assert.True(camera.transform.position.x < before.x - 1f);
        var scale = gestures.OfType<ScaleGestureRecognizer>().Single();
        scale.ScaleMultiplier = 1.2f;
        scale.Update(GestureRecognizerState.Executing, 0f, 0f, 0f, 0f, 2);
        // The field of view and the camera's yaw below are compared to 3 and 2 decimal places.
        Assert.Equal(62.25f, camera.GetComponent<Camera>().fieldOfView, 3);
        var rotate = gestures.OfType<RotateGestureRecognizer>().Single();
        rotate.RotationDegreesDelta = 9f;
        rotate.Update(GestureRecognizerState.Executing, 0f, 0f, 0f, 0f, 2);
        Assert.Equal(45f, camera.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void VolumeSlidersOfBothSettingsScreensSetTheMixerAndThePrefsThatTheNextStartReads()
    {
        Boot();
        Find<MainMenuUI>().ToSettings();
        GameHost.Run(30);
        Volume(Find<MainMenuSettingsUI>(), AudioType.Music).value = 0.5f;
        // The asserted decibels equal 40·log10 of the slider value: 0.5 gives −12.04, and below,
        // 0.25 gives −24.08.
        Assert.Equal(-12.04f, MixerVolume("musicVol"), 2);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Music Volume"));

        // A fresh LawnGarden game with no save: its in-game settings popup must already show the
        // 0.5 chosen on the main menu.
        Load(null, () => Game.StartNewGame(null, Department.LawnGarden));
        Find<IntroUI>().Close();
        GameHost.Run(30);
        Scene.HudUI.OnPauseClicked();
        GameHost.Run(2);
        Scene.PauseUI.OnSettings();
        Assert.Equal(0.5f, Volume(Scene.SettingsPopup, AudioType.Music).value);
        Volume(Scene.SettingsPopup, AudioType.Sfx).value = 0.25f;
        Assert.Equal(-24.08f, MixerVolume("sfxVol"), 2);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SFX Volume"));

        // Quitting writes the prefs; a new process starts at full volume until it reads them.
        Application.Quit();
        // Puts the private static volumes back to 1, as a fresh start has them, so Boot can only
        // pass by reading the saved PlayerPrefs.
        foreach (var field in new[] { "musicVolume", "sfxVolume" })
        {
            typeof(AudioManager).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1f);
        }
        Boot();
        Assert.Equal((0.5f, 0.25f), (AudioManager.GetVolume(AudioType.Music), AudioManager.GetVolume(AudioType.Sfx)));
        Assert.Equal(-12.04f, MixerVolume("musicVol"), 2);
        // The volumes are static: later tests start at full volume.
        AudioManager.SetChannelVolume(AudioType.Music, 1f);
        AudioManager.SetChannelVolume(AudioType.Sfx, 1f);
    }

    [Fact]
    public void TheStorePlaysItsMusicAndAmbienceOnTheirOwnChannelsAndThePauseMenuItsSound()
    {
        PlayNewGame(Department.LawnGarden);
        var manager = AudioManager.Instance;
        // Reaches the asset through the scene's private musicPlayer and its audioAsset field, then
        // the single AudioManager source playing that clip; music must go through the music mixer
        // group at full source volume.
        var music = Playing(Get<AudioAsset>(Get<MusicPlayer>(Scene, "musicPlayer"), "audioAsset"));
        Assert.Same(manager.GetMixerGroup(AudioType.Music), music.outputAudioMixerGroup);
        Assert.Equal(1f, music.volume);
        Assert.Same(manager.GetMixerGroup(AudioType.Ambient), Playing(Get<AudioAsset>(Get<AmbiencePlayer>(Scene, "ambiencePlayer"), "audioAsset")).outputAudioMixerGroup);

        Scene.HudUI.OnPauseClicked();
        // The pause sound is checked with no frame run after the click, so it must start inside
        // OnPauseClicked.
        Assert.Same(manager.GetMixerGroup(AudioType.Sfx), Playing(Get<AudioAsset>(Scene.PauseUI, "openSfx")).outputAudioMixerGroup);
    }

    [Fact]
    public void PlaylistPlaysItsTracksInTurnAndWraps()
    {
        Boot();
        var player = new GameObject("playlist").AddComponent<MusicPlaylistPlayer>();
        // No game class calls Init; the playlist's owner would, with the music group, before Start.
        player.Init(AudioManager.Instance.GetMixerGroup(AudioType.Music));
        var playlist = ScriptableObject.CreateInstance<AudioAssetPlaylist>();
        // Both tracks are 10-second clips. The second must be playing 300 frames in, and the first
        // again 300 frames later, so the index wraps at the end of the list instead of stopping.
        playlist.assets = new[] { Asset("first", AudioType.Music), Asset("second", AudioType.Music) };
        // The playlist is a private field, set by name before any frame runs the component's
        // Start.
        Set(player, "playlist", playlist);
        GameHost.Run(2);
        Assert.Equal("first", player.GetComponent<AudioSource>().clip.name);
        GameHost.Run(300);
        Assert.Equal("second", player.GetComponent<AudioSource>().clip.name);
        GameHost.Run(300);
        Assert.Equal("first", player.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void DebugButtonsChangeTheGameAndTheScreenshotTakerWritesItsFiles()
    {
        PlayNewGame(Department.LawnGarden);
        // The HUD's panel hides itself on Start; its buttons act on the game.
        var debug = Resources.FindObjectsOfTypeAll<DebugUI>().Single();
        Assert.False(debug.gameObject.activeSelf);
        // Open shows the panel with its property rows; a row sets its property.
        debug.Open();
        Assert.True(debug.gameObject.activeSelf && Get<GameObject>(debug, "root").activeSelf && Get<GameObject>(debug, "buttonRoot").activeSelf);
        // The row is picked by its label text; OnEndEdit parses the input field and writes the
        // number into GameProperties.
        var rate = debug.GetComponentsInChildren<DebugGameFloatProperty>().Single(p => Get<TextMeshProUGUI>(p, "labelText").text == "Time Rate");
        Get<TMP_InputField>(rate, "valueInput").text = "2.5";
        rate.OnEndEdit();
        Assert.Equal(2.5f, GameProperties.Instance.timeRate);
        // The ignore-sequence toggle turns its cheat on and off again.
        var outOfSequence = Enum.GetValues(typeof(DailyTaskType)).Cast<DailyTaskType>().First(t => !Game.InSequence(t));
        var toggle = Get<Toggle>(debug, "ignoreSequenceToggle");
        toggle.isOn = true;
        debug.OnIgnoreSequenceToggle();
        Assert.True(Game.InSequence(outOfSequence));
        toggle.isOn = false;
        debug.OnIgnoreSequenceToggle();
        Assert.False(Game.InSequence(outOfSequence));
        debug.Close();
        Assert.False(debug.gameObject.activeSelf);
        // The clock counts minutes, so 11:50 is 11·60 + 50 = 710.
        debug.SetTime1150();
        Assert.Equal(11 * 60 + 50, GameTime.Time);
        debug.MaxScore();
        var properties = GameProperties.Instance;
        Assert.Equal((properties.salesScoreMax, properties.oscaMax, properties.cffMax),
            (Profile.salesScore.WholeScore, Profile.oscaScore.WholeScore, Profile.cffScore.WholeScore));

        // Input has no keys here, so F2's handler is called as the key would; the shots go to the data path.
        var shots = Path.Combine(Application.dataPath, "ScreenShots");
        // Clears earlier shots so exactly one 1280x720 file can be counted afterwards.
        if (Directory.Exists(shots))
        {
            Directory.Delete(shots, true);
        }
        Find<ScreenShotTaker>().TaskScreenShots();
        GameHost.Run(2);
        Assert.Single(Directory.GetFiles(shots, "*_1280x720.png"));
        // Once the shot is written, the screen must be back at 1920 pixels wide.
        Assert.Equal(1920, Screen.width);
    }

    [Fact]
    public void PoolsHandOutFreedObjectsAgainAndTheCirclePoolReusesTheOldest()
    {
        Boot();
        var prefab = new GameObject("prefab");
        var pool = GameObjectPool.Instance;
        var first = pool.Load(prefab);
        var second = pool.Load(prefab);
        Assert.NotSame(first, second);
        // Return hides the object after a 1-second delay: it is still active after 15 frames and
        // inactive after 45.
        pool.Return(first, 1f);
        GameHost.Run(15);
        Assert.True(first.activeSelf);
        GameHost.Run(30);
        Assert.False(first.activeSelf);
        // The freed object is handed out first; the following Load must not hand out second, which
        // was never returned.
        Assert.Same(first, pool.Load(prefab));
        Assert.NotSame(second, pool.Load(prefab));

        var circle = CirclePoolManager.Instance;
        // With a circle of 2, the first two loads differ and the third wraps round to the oldest.
        var oldest = circle.Load(prefab, 2);
        Assert.NotSame(oldest, circle.Load(prefab, 2));
        Assert.Same(oldest, circle.Load(prefab, 2));
    }

    [Fact]
    public void CsvReaderSplitsRowsAndCellsAndFindsTheHeader()
    {
        // Rows split on both \r\n and \n, and the comma inside quotes stays in its cell.
        Assert.True(CSVReader.Read("id,name\r\n1,\"Dry, goods\"\n,,\n2,Garden", out var table));
        // The table is indexed [column, row]. The all-empty ",," line is dropped, so 4 lines leave
        // 3 rows, with "2,Garden" as row 2.
        Assert.Equal(3, table.GetLength(1));
        Assert.Equal("Dry, goods", table[1, 1]);
        Assert.Equal("Garden", table[1, 2]);
        // The returned index is that of the row whose cells match the given ones, here the data
        // row 1.
        Assert.Equal(1, CSVReader.FindHeaderIndex(table, new[] { "1", "Dry, goods" }));
        // Empty input fails and leaves the out table null.
        Assert.False(CSVReader.Read("", out table));
        Assert.Null(table);
    }

    [Fact]
    public void TweensEaseValuesOverTimeAndEndOnTheTarget()
    {
        Boot();
        var values = new List<float>();
        bool finished = false;
        // QuadIn from 0 to 10 over 1 second hands each value to values.Add and calls the finish
        // action at the end.
        Game.StartCoroutine(EaseUtil.Tween(0f, 10f, 1f, EaseType.QuadIn, values.Add, () => finished = true));
        var text = new GameObject("count").AddComponent<TextMeshProUGUI>();
        Game.StartCoroutine(CoroutineUtil.TweenNumberText(text, 0, 1000, 1f));
        GameHost.Run(15);
        // The ranges bracket the halfway values: QuadIn gives 10·0.5² = 2.5, and an even count to
        // 1000 gives 500. The text is parsed with thousands separators because the count is shown
        // with N0 formatting.
        Assert.InRange(values.Last(), 1.5f, 3f);
        Assert.InRange(int.Parse(text.text, System.Globalization.NumberStyles.AllowThousands), 400, 600);
        Assert.False(finished);
        GameHost.Run(30);
        Assert.True(finished);
        // The tween's last value must be exactly the target, not an eased value near it.
        Assert.Equal(10f, values.Last());
        Assert.Equal(string.Format("{0:N0}", 1000), text.text);
    }

    // Rules of the game's own classes.

    [Fact]
    public void EventsReachOnlyTheirListenersUntilRemoved()
    {
        // A fresh EventManager, so only the listeners added here can react.
        var events = new EventManager();
        int a = 0, b = 0;
        Action onA = () => a++;
        events.AddListener("a", onA);
        // The same delegate added twice is called twice on each send.
        events.AddListener("a", onA);
        events.AddListener<Action>("b", () => b++);
        Action once = null;
        // This listener removes itself from inside the send, so sending has to cope with its list
        // changing.
        once = () => { b += 10; events.RemoveListener("b", once); };
        events.AddListener("b", once);
        events.SendEvent("a");
        events.SendEvent("b");
        events.SendEvent("b");
        // Traced: a is 2 from the doubled listener. For b, the first send adds 1 + 10 = 11, the
        // self-removing listener is then gone, and the second send brings it to 12.
        Assert.Equal((2, 12), (a, b));
        // Removing takes off only one of the two copies, so the next send adds 1 and a reaches 3.
        events.RemoveListener("a", onA);
        events.SendEvent("a");
        Assert.Equal(3, a);

        List<int> got = null;
        bool wider = false;
        // Type-keyed events: a List<int> send reaches the List<int> listener but not the
        // IEnumerable<int> one, so a listener only gets the exact type it registered for.
        events.AddListener<List<int>>(list => got = list);
        events.AddListener<IEnumerable<int>>(list => wider = true);
        var sent = new List<int> { 1 };
        events.SendEvent(sent);
        Assert.Same(sent, got);
        Assert.False(wider);
    }

    [Fact]
    public void EveryEaseCurveMeetsItsEndPoints()
    {
        // Every curve must give the start at t = 0 and the end at t = 1, to 4 decimals.
        foreach (EaseType type in Enum.GetValues(typeof(EaseType)))
        {
            var ease = Ease.GetEaseFunction(type);
            Assert.Equal(2f, ease(2f, 6f, 0f), 4);
            Assert.Equal(6f, ease(2f, 6f, 1f), 4);
        }
        // Midpoint check: QuadIn gives 2 + 4·0.5² = 3, and QuadOut gives 2 + 4·(1 − (1 − 0.5)²) =
        // 5.
        Assert.Equal(3f, Ease.GetEaseFunction(EaseType.QuadIn)(2f, 6f, 0.5f), 4);
        Assert.Equal(5f, Ease.GetEaseFunction(EaseType.QuadOut)(2f, 6f, 0.5f), 4);
    }

    [Theory]
    [InlineData(3f, 5f, true)]
    [InlineData(5f, 5f, false)]
    public void LineOfSightIsTheConeAroundForward(float x, float z, bool seen)
    {
        // The offsets lie atan(3/5) ≈ 31° and 45° off forward; the expected results put the edge
        // of the 75° cone between the two.
        var from = new Vector3(1f, 0f, 1f);
        Assert.Equal(seen, PhysicsUtil.InLineOfSight(from, from + new Vector3(x, 0f, z), Vector3.forward, 75f));
    }

    /// <summary>
    /// Single throws unless exactly one AudioManager source is playing the clip, so callers also
    /// prove the sound is not doubled.
    /// </summary>
    static AudioSource Playing(AudioAsset asset) =>
        AudioManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.isPlaying && s.clip == asset.audioClip);

    /// <summary>
    /// Finds the screen's VolumeSetting whose private audioType matches, then returns its slider.
    /// </summary>
    static Slider Volume(Component screen, AudioType type) =>
        Get<Slider>(Get<VolumeSetting[]>(screen, "volumeSettings").Single(v => Get<AudioType>(v, "audioType") == type), "slider");

    static float MixerVolume(string channel)
    {
        // GetFloat is false when the mixer exposes no parameter of that name, so a renamed channel
        // fails here rather than returning zero.
        Assert.True(Get<AudioMixer>(AudioManager.Instance, "mixer").GetFloat(channel, out float value));
        return value;
    }
}

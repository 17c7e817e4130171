using System.Linq;
using FMODUnity;
using Rewired;
using UnityEngine;
using Xunit;

public class CameraAudioTests
{
    const string menuMusic = "event:/Music/Menu";
    const string gardenMusic = "event:/Music/Garden";
    const string shopsMusic = "event:/Music/Shops";
    const string backyardsMusic = "event:/Music/Backyards";

    static bool Playing(string eventName)
    {
        return RuntimeManager.Playing(eventName).Count > 0;
    }

    [Fact]
    public void BothPlayersHonkInAndTheTetherKeepsTheGeeseTogether()
    {
        Scene.World(players: 2, honkIn: false);
        Goose gooseA = GameManager.instance.allGeese[0];
        Goose gooseB = GameManager.instance.allGeese[1];
        Assert.False(gooseA.isActiveAndEnabled || gooseB.isActiveAndEnabled);

        // Either player's honk brings both geese in.
        Scene.Press(RewiredConsts.Action.Honk, player: 1);
        Assert.True(gooseA.isActiveAndEnabled && gooseB.isActiveAndEnabled);
        Assert.True(Vector3.Distance(gooseA.transform.position, gooseB.transform.position) > 0.5f);
        Assert.False(InGameUI.instance.overlayAnimator.GetBool("ShowTitle"));

        // Player 2 walks away for 10 s: at walking speed that is 20 m, but the tether holds.
        ReInput.players.GetPlayer(1).SetAxis(RewiredConsts.Action.Move_X, 1f);
        Scene.Frames(500);
        float apart = Vector3.Distance(gooseA.transform.position, gooseB.transform.position);
        Assert.True(apart > gooseB.tuningData.maxMultiplayerDistance, "apart " + apart);
        Assert.True(apart < gooseB.tuningData.maxMultiplayerDistance + gooseB.tuningData.multiplayerTurningBuffer, "apart " + apart);
        Assert.True(gooseB.coopBondStrain.isStrained);
        Assert.True(gooseB.coopBondStrain.emoter.active);
        Assert.True(gooseB.mover.hasTetherLimit);

        // Walking back in slackens the tether.
        ReInput.players.GetPlayer(1).SetAxis(RewiredConsts.Action.Move_X, -1f);
        Scene.Frames(150);
        ReInput.players.GetPlayer(1).SetAxis(RewiredConsts.Action.Move_X, 0f);
        Scene.Frame();
        Assert.False(gooseB.coopBondStrain.emoter.active);
        Assert.False(gooseB.mover.hasTetherLimit);
        Scene.NoExceptions();
    }

    [Fact]
    public void CameraFollowsTheGooseAndZoomsWithTheCameraButtons()
    {
        Scene.World();
        CameraManager cam = GameManager.instance.cameraManager;
        Goose goose = GameManager.instance.allGeese[0];
        Scene.Frames(50);
        // The world's camera angle map looks down at 40 degrees, facing +z.
        Assert.Equal(40f, cam.rotationPivot.localEulerAngles.x, 1);
        Assert.Equal(0f, cam.transform.eulerAngles.y, 1);
        float standard = cam.currentFrame.distanceBack;
        Assert.Equal(-standard, cam.myCamera.transform.localPosition.z, 3);

        Vector3 cameraStart = cam.transform.position;
        Vector3 gooseStart = goose.transform.position;
        Scene.Hold(RewiredConsts.Action.Move_Y, 1f, 100);
        Scene.Frames(50);
        float walked = goose.transform.position.z - gooseStart.z;
        Assert.True(walked > 2f, "walked " + walked);
        Assert.InRange(cam.transform.position.z - cameraStart.z, walked * 0.8f, walked * 1.2f);

        Player player = ReInput.players.GetPlayer(0);
        player.SetButton(RewiredConsts.Action.ZoomIn, true);
        Scene.Frames(50);
        Assert.Equal(CameraZoomPreference.ZoomedIn, cam.cameraButtons.cameraZoomPreference);
        Assert.True(cam.currentFrame.distanceBack < standard - 1f);
        player.SetButton(RewiredConsts.Action.ZoomIn, false);
        Scene.Frames(50);
        Assert.Equal(standard, cam.currentFrame.distanceBack, 1);

        // Zooming out goes as far as the area's zoom limit lets it.
        player.SetButton(RewiredConsts.Action.Camera, true);
        Scene.Frames(50);
        Assert.True(cam.cameraButtons.blocksPropXray);
        Assert.True(cam.currentFrame.distanceBack > standard + 5f);
        player.SetButton(RewiredConsts.Action.Camera, false);
        Scene.NoExceptions();
    }

    [Fact]
    public void CameraKeepsTheViewInsideItsFenceWhenTheGooseWalksToTheEdge()
    {
        Goose goose = Scene.World();
        CameraManager cam = GameManager.instance.cameraManager;
        // the fence covers the ground; the goose walks up to the wall at the world's east edge
        float edge = WorldScene.groundBounds.max.x;
        goose.transform.position = new Vector3(edge - 5f, 0f, 0f);
        Scene.Hold(RewiredConsts.Action.Move_X, 1f, 150);
        Scene.Frames(100);
        Assert.InRange(goose.transform.position.x, edge - 1.5f, edge - 1f);

        // the middle of the view's right edge, on the ground, stops at the fence
        Ray ray = cam.myCamera.ScreenPointToRay(new Vector3(cam.myCamera.pixelWidth, cam.myCamera.pixelHeight / 2, 0f));
        float distance;
        new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distance);
        Assert.InRange(ray.GetPoint(distance).x, edge - 0.1f, edge + 0.01f);
        Assert.True(cam.transform.position.x < goose.transform.position.x - 5f, "camera at " + cam.transform.position);
        Scene.NoExceptions();
    }

    [Fact]
    public void ZoomTogglesStepBetweenZoomsAndAnOpposingHoldCancels()
    {
        Scene.World();
        SettingsWardrobe.GetPerPlayerSetting(0).ZoomToggle.Value = SettingInfo.TOGGLE_OPTION_TOGGLE;
        CameraButtons buttons = GameManager.instance.cameraManager.cameraButtons;

        Scene.Press(RewiredConsts.Action.Camera);
        Assert.Equal(CameraZoomPreference.ZoomedOut, buttons.cameraZoomPreference);
        Scene.Press(RewiredConsts.Action.ZoomIn);
        Assert.Equal(CameraZoomPreference.Default, buttons.cameraZoomPreference);
        Scene.Press(RewiredConsts.Action.ZoomIn);
        Assert.Equal(CameraZoomPreference.ZoomedIn, buttons.cameraZoomPreference);

        // A second player holding zoom-out against the toggled zoom-in cancels to the default.
        SettingsWardrobe.GetPerPlayerSetting(0).ZoomToggle.Value = SettingInfo.TOGGLE_OPTION_HOLD;
        Scene.Frame();
        Assert.Equal(CameraZoomPreference.Default, buttons.cameraZoomPreference);
        Scene.NoExceptions();
    }

    [Fact]
    public void MusicFollowsTheMenuAndTheAreasAndAmbienceFollowsTheCamera()
    {
        Goose goose = Scene.World(atMenu: () => Assert.True(Playing(menuMusic)));
        Assert.False(Playing(menuMusic));
        Assert.False(Playing(gardenMusic));

        // The goose starts in the intro; a step ahead it walks into the garden, and its music plays.
        Scene.Hold(RewiredConsts.Action.Move_Y, 1f, 20);
        Assert.True(Playing(gardenMusic));

        // A bite plays for the length its bank gives it (8 s), then the next one starts.
        FMOD.Studio.EventInstance first = RuntimeManager.Playing(gardenMusic).Single();
        Assert.True(Scene.FramesUntil(() => !first.isPlaying, 500));
        FMOD.Studio.EventInstance bite = RuntimeManager.Playing(gardenMusic).Single();
        Scene.Frames((int)(7.5f / Engine.frameTime));
        Assert.True(bite.isPlaying);
        Assert.True(Scene.FramesUntil(() => !bite.isPlaying, (int)(1f / Engine.frameTime)));

        // An area's entry switch fires its event: the music changes and the area is saved.
        MusicZone[] zones = Object.FindObjectsOfType<MusicZone>();
        goose.transform.position = zones.Single(z => z.area == GoalListArea.Shops).transform.position;
        Scene.Frames(2);
        Assert.True(Playing(shopsMusic));
        Assert.False(Playing(gardenMusic));
        Assert.Equal((int)GoalListArea.Shops, SaveGameData.GetIntValue("lastArea"));
        int started = RuntimeManager.instances.Count;
        SwitchEventManager.TriggerEvent("enterAreaHighstreet");
        Assert.Equal(started, RuntimeManager.instances.Count);

        // A goose walking into a music zone plays that zone's area.
        MusicZone yard = zones.Single(z => z.area == GoalListArea.Backyards);
        goose.transform.position = yard.transform.position;
        Scene.Frames(2);
        Assert.True(Playing(backyardsMusic));
        Assert.True(MusicMachine.instance.musicDecider.isInArea);
        goose.transform.position = Vector3.zero;
        Scene.Frames(2);
        Assert.False(MusicMachine.instance.musicDecider.isInArea);

        // Ambience: areas whose volume holds the camera sound, the nearer sample the louder (the
        // garden's sample 10 m from the camera, the high street's 30 m), once the camera has
        // come back with the goose.
        Scene.Frames(60);
        Vector3 at = GameManager.instance.cameraManager.transform.position;
        foreach (AmbienceSample sample in Object.FindObjectsOfType<AmbienceSample>())
            sample.transform.position = at + Vector3.right * (sample.area == GoalListArea.Garden ? 10f : -30f);
        Scene.Frames(3);
        FMOD.Studio.EventInstance ambience = RuntimeManager.Playing("event:/Ambience").Single();
        Assert.Equal(0.75f, ambience.parameters["distance_garden"], 2);
        Assert.Equal(0.25f, ambience.parameters["distance_shop"], 2);
        Assert.Equal(0f, ambience.parameters["distance_pub"]);
        Scene.NoExceptions();
    }

    [Fact]
    public void RadioChangesStationsTurnsOffAndSilencesTheMusicNearTheCamera()
    {
        Scene.World();
        SwitchSystem radio = Object.FindObjectOfType<Radio>().GetComponent<SwitchSystem>();
        Scene.Hold(RewiredConsts.Action.Move_Y, 1f, 20);
        Assert.False(Playing("event:/Radio/Pop"));

        radio.Peck(null);
        Scene.Frame();
        Assert.True(Playing("event:/Radio/Pop"));
        // Near the camera a playing radio forces silence: the next bite is a rest.
        MusicMachine.instance.PlayNextBite();
        Assert.True(MusicMachine.instance.currentlyPlayingBite.isSilent);

        radio.Peck(null);
        Assert.False(Playing("event:/Radio/Pop"));
        Assert.True(Playing("event:/Radio/News"));
        Assert.Contains(RuntimeManager.instances, i => i.path == "event:/Radio/Static");

        radio.Peck(null);
        Assert.False(Playing("event:/Radio/News"));
        MusicMachine.instance.PlayNextBite();
        Assert.True(Playing(gardenMusic));
        Scene.NoExceptions();
    }
}

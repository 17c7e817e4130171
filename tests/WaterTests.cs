using FMODUnity;
using Rewired;
using UnityEngine;
using Xunit;

/// The goose swims in the pond and props float in it (FloatieZone, GooseSwimmer, Floaties).
public class WaterTests
{
    [Fact]
    public void GooseWalkingIntoThePondSwimsAndAPropUnderTheSurfaceFloatsUpAndDrifts()
    {
        Goose goose = Scene.World();
        Prop apple = WorldScene.lightProp;
        Vector3 sunk = WorldScene.pondPosition + new Vector3(1f, -0.2f, 0f);
        apple.transform.position = sunk;
        ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.Move_Y, -1f);

        Scene.Frames(3);
        Assert.True(apple.floaties.enabled);
        Assert.True(apple.floaties.floating);
        Assert.Equal(1f, apple.rb.drag);
        Scene.Frames(10);
        Assert.True(apple.transform.position.y > sunk.y + 0.3f);
        Assert.True(apple.transform.position.x > sunk.x);
        // the current is slow; a prop pushed through the water plays the water movement sound
        apple.rb.velocity = new Vector3(1f, 0f, 0f);

        Assert.True(Engine.FramesUntil(() => goose.isSwimming, 150));
        Assert.Contains(WorldScene.pond, goose.gooseSwimmer.floatieZones);
        Assert.True(goose.gooseEngine.GetBool(GooseAnimationParameters.inWater));
        Scene.Frames(20);
        Assert.True(goose.gooseEngine.GetFloat(GooseAnimationParameters.swimmingness) > 0.5f);
        Assert.Contains(RuntimeManager.instances, i => i.path == "event:/Props/WaterMovement");
        Assert.DoesNotContain(Debug.lines, l => l.Contains("no eventName"));
        Scene.NoExceptions();
    }

    [Fact]
    public void APropDroppedInThePondFloatsAtTheSurface()
    {
        Goose goose = Scene.World();
        Prop apple = WorldScene.lightProp;
        float surface = WorldScene.pondPosition.y + WorldScene.pond.waterLevel;
        Scene.Hold(RewiredConsts.Action.Move_Y, 1f, 40);
        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Same(apple, goose.holder.holding);
        Scene.Hold(RewiredConsts.Action.Move_Y, -1f, 120);
        Assert.True(goose.isSwimming);

        Scene.Press(RewiredConsts.Action.Beak);
        Assert.Null(goose.holder.holding);
        // ten seconds in the water at its surface: neither sunk to the bed nor risen out of it
        for (int i = 0; i < 500; i++)
        {
            Scene.Frame();
            Assert.True(Mathf.Abs(apple.transform.position.y - surface) < 0.15f, "frame " + i + ": " + apple.transform.position);
        }
        Assert.True(apple.floaties.floating);
        Scene.NoExceptions();
    }

    [Fact]
    public void SwimmingStartsOnlyBelowTheSurfaceEndsOnLeavingAFallInSplashesAndAPropTakenOutDripsAWhile()
    {
        Goose goose = Scene.World();
        Prop crate = WorldScene.heavyProp;
        Scene.Frames(2);
        // a prop that never entered water keeps its floaties off
        Assert.False(crate.floaties.enabled);

        // in the pond but only 0.15 under a surface at 0.3: touching, not swimming
        goose.transform.position = WorldScene.pondPosition + new Vector3(0f, 0.15f, 0f);
        Scene.Frames(3);
        Assert.Contains(WorldScene.pond, goose.gooseSwimmer.floatieZones);
        Assert.False(goose.isSwimming);
        goose.transform.position = WorldScene.pondPosition;
        Scene.Frames(2);
        Assert.True(goose.isSwimming, goose.transform.position + " " + goose.gooseSwimmer.floatieZones.Count + " " + goose.rb.velocity);

        // out of the pond the zone is dropped and swimming ends
        goose.transform.position = new Vector3(0f, 0f, 2f);
        Scene.Frames(3);
        Assert.Empty(goose.gooseSwimmer.floatieZones);
        Assert.False(goose.isSwimming);

        // falling into the water fast plays the splash
        goose.transform.position = WorldScene.pondPosition + new Vector3(0f, 0.35f, 0f);
        Scene.Frames(2);
        goose.rb.velocity = new Vector3(0f, -3f, 0f);
        Scene.Frames(3);
        Assert.Contains(RuntimeManager.instances, i => i.path == "event:/Goose/FallInWater");

        // a prop taken out of the pond leaves the zone: floaties off, drag restored
        float landDrag = crate.rb.drag;
        crate.transform.position = WorldScene.pondPosition + new Vector3(-1f, -0.3f, 0f);
        Assert.True(Engine.FramesUntil(() => crate.floaties.floating, 20));
        crate.transform.position = new Vector3(3f, 0.2f, 0f);
        // it drips a few seconds, then the dripper removes itself
        Assert.True(Engine.FramesUntil(() => crate.GetComponentInChildren<ParticleSystem>() != null, 20));
        Assert.True(crate.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Engine.FramesUntil(() => crate.GetComponentInChildren<ParticleSystem>() == null, 300));
        Assert.True(Engine.FramesUntil(() => !crate.floaties.enabled, 300));
        Assert.False(crate.floaties.floating);
        Assert.Equal(landDrag, crate.rb.drag);
        Scene.NoExceptions();
    }

    [Fact]
    public void AReedClumpDoesNotRepeatTheRandomSequenceEachFrame()
    {
        Scene.Fresh();
        Scene.Add<ReedClump>("reeds");
        Scene.Frame();
        float first = Random.Range(0f, 1f);
        Scene.Frame();
        Assert.NotEqual(first, Random.Range(0f, 1f));
    }
}

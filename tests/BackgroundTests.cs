/*
 * Starts a Princess game and checks two things. While the party runs, the background layer turns
 * and the ground texture's offset moves forward each frame. Once the stage enters battle and
 * GroundManager stops running, both stay exactly still. The first Step runs before any sample, so
 * the reference values come from a running frame.
 */
using UnityEngine;
using Xunit;

public class BackgroundTests
{
    [Fact]
    public void TheLayersTurnAndTheGroundScrollsWhileThePartyRunsAndStopInBattle()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        BackgroundLayer layer = Object.FindObjectOfType<BackgroundLayer>();
        Renderer ground = Object.FindObjectOfType<UVMover>().GetComponent<Renderer>();
        GameHost.Step();
        float rotation = layer.Rotation;
        float offset = ground.sharedMaterial.mainTextureOffset.x;
        GameHost.Step(30);
        // The expected rotation treats 30 steps as half a second of turning at RunningSpeed,
        // wrapped into [0, 360) by Mathf.Repeat. For example, a rotation of 10 at a speed of 40
        // gives 10 - 20 = -10, which Repeat turns into 350. The value is compared to 2 decimal
        // places.
        Assert.Equal(Mathf.Repeat(rotation - SphericalWorld.RunningSpeed * 0.5f, 360f), layer.Rotation, 2);
        Assert.True(ground.sharedMaterial.mainTextureOffset.x > offset);

        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle));
        Assert.False(GroundManager.Instance.Run);
        rotation = layer.Rotation;
        offset = ground.sharedMaterial.mainTextureOffset.x;
        GameHost.Step(30);
        // These are exact comparisons with no tolerance, because in battle neither value may
        // change at all.
        Assert.Equal(rotation, layer.Rotation);
        Assert.Equal(offset, ground.sharedMaterial.mainTextureOffset.x);
    }
}

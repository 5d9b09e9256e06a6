/*
 * Tests that drive a fresh Play through scripted inputs and check three manager rules: item use is
 * tied to the dragged item, the suspect dialogue plays once per play of the stage, and endings
 * fade only when asked.
 */
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests {
    [Fact]
    public void UseItemCountsOnlyTheDraggedItemAndConsumesOnlyWhenAsked() {
        var play = new Play();
        play.Do("click kuroshimi");
        var coin = play.Mgr.items[0];
        // The coin is held but not yet dragged, so UseItem fails.
        Assert.False(play.Mgr.UseItem("coin"));
        play.Mgr.OnBeginDragItem(coin);
        Assert.False(play.Mgr.UseItem("Tegami"));
        // Without the second argument the coin is only checked, not consumed.
        Assert.True(play.Mgr.UseItem("coin"));
        Assert.Single(play.Mgr.items);
        Assert.True(play.Mgr.UseItem("coin", true));
        Assert.Empty(play.Mgr.items);
        // Ending the drag clears the dragged item, so the next check fails.
        play.Mgr.OnEndDragItem();
        Assert.False(play.Mgr.UseItem("coin"));
    }

    [Fact]
    public void OnViewPlaysTheSuspectsOncePerPlayOfTheStage() {
        var play = new Play();
        play.Do();
        Assert.Equal(0, Play.Lines(play.Do("right")));
        play.Do("click kuroshimi", "drop coin kuroshimi");
        Assert.Equal(3, Play.Lines(play.Do("left")));
        Assert.Equal(0, Play.Lines(play.Do("right", "left")));
        play.Do("click ika", "drop coin ika", "tap");
        // The retry resets the stage: back to view 0, no intro before the stain, ika to question again.
        Assert.Equal(0, Play.Lines(play.Do("right")));
        play.Do("click kuroshimi", "drop coin kuroshimi");
        Assert.Equal(0, Play.Lines(play.Do("drop coin ika")));
        Assert.Equal(3, Play.Lines(play.Do("left")));
    }

    [Fact]
    public void GoToEndFadesOnlyWhenAsked() {
        var play = new Play();
        play.Do();
        // Passing false shows the ending at once, with no fade filter and, after the tap, no
        // sound.
        play.Stage.StartCoroutine(play.Mgr.GoToEnd(Ends.EndType.ROLICON, false));
        Assert.True(play.player.scene.ends.gameObject.activeSelf);
        Assert.Equal("ROLICON", play.player.scene.ends.endText.text);
        Assert.False(play.Stage.gameObject.activeSelf);
        Assert.False(play.Mgr.alphaFilter.activeSelf);
        Assert.DoesNotContain("sound", play.Type("tap"));
        Assert.True(play.Stage.gameObject.activeSelf);
        play.Do();
        play.Stage.StartCoroutine(play.Mgr.GoToEnd(Ends.EndType.WAKARERO));
        Assert.False(play.player.scene.ends.gameObject.activeSelf);
        // With the default argument, the tap runs the stop, fade, music and ending steps in this
        // order.
        Play.InOrder(play.Type("tap"), "sound bgmSource: stop", "AlphaFilter alpha 0 -> 1", "play sabisiiMuraBGM", "ending: WAKARERO");
    }
}

/*
 * Checks core framework pieces, some by direct calls and some by driving the running program: a
 * write/read buffer round trip, rectangle edges and union, fixed-point arithmetic, a weighted draw
 * bag, and popup opt-out and narrative queueing through the shared singletons. The last two tests
 * start from the main menu and touch global state (settings and World's queue), so they restore or
 * drain it before they end.
 */
using Xunit;

/// <summary>The framework rules that every job rests on: buffers, geometry, fixed-point numbers, draw bags, opt-outs.</summary>
public class FrameworkTests
{
    [Fact]
    public void WhatTheSerializationBufferWritesTheDeserializationBufferReadsBack()
    {
        // The string holds commas, a colon and a pipe, so reading it back whole shows those
        // characters do not split fields.
        string text = new ZenmevelSerializationBuffer().AddItem(-7).AddItem(2.5f).AddItem(true).AddItem("a,b:c|d").ToString();
        ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create(text);
        Assert.Equal(-7, buffer.ReadInt32());
        Assert.Equal(2.5f, buffer.ReadFloat());
        Assert.True(buffer.ReadBool());
        Assert.Equal("a,b:c|d", buffer.ReadString());
        // All four values are already read, so a fifth read must fail; any exception type passes.
        Assert.ThrowsAny<System.Exception>(() => buffer.ReadInt32());
    }

    [Fact]
    public void RectanglesHoldTheirTopLeftEdgeButNotTheirBottomRightAndUniteToTheirBounds()
    {
        // Corner 10,20 with size 30 by 40 puts the right edge at x=40 and the bottom at y=60;
        // points on those edges fall outside.
        ZenmevelRectangle r = ZenmevelRectangle.Create(10, 20, 30, 40);
        Assert.True(r.ContainsPoint(ZenmevelPoint.Create(10, 20)));
        Assert.False(r.ContainsPoint(ZenmevelPoint.Create(40, 30)));
        Assert.False(r.ContainsPoint(ZenmevelPoint.Create(20, 60)));
        // x spans 0..40 and y spans 20..60 joined with 50..70, giving (0, 20, 40, 50).
        ZenmevelRectangle u = r.GetUnionWith(ZenmevelRectangle.Create(0, 50, 5, 20));
        Assert.Equal((0, 20, 40, 50), (u.X, u.Y, u.Width, u.Height));
    }

    [Fact]
    public void FixedPointArithmeticKeepsItsFraction()
    {
        FInt oneAndHalf = FInt.FromParts(1, 500);
        Assert.Equal(3, (oneAndHalf * 2).IntValue);
        Assert.Equal(FInt.FromParts(0, 750), oneAndHalf / 2);
        Assert.True(oneAndHalf - 1 < 1 && oneAndHalf > 1);
    }

    [Fact]
    public void ADrawBagWithoutReplacementGivesEachTicketOnceThenIsEmpty()
    {
        ZenmevelRandomDrawBag<string> bag = ZenmevelRandomDrawBag<string>.Create();
        // The weight acts as a ticket count, so "b" comes out twice and three draws empty the bag;
        // sorting removes the seeded draw order.
        bag.AddItem("a", 1);
        bag.AddItem("b", 2);
        MersenneTwister random = new MersenneTwister(5);
        var drawn = new System.Collections.Generic.List<string>();
        while (bag.GetHasItems()) drawn.Add(bag.PickRandomItemAndDoNotReplace(random));
        drawn.Sort();
        Assert.Equal(new[] { "a", "b", "b" }, drawn);
    }

    /// <summary>A popup of a type the player opted out of is not shown again (World's opt-out store).</summary>
    [Fact]
    public void APopupOptedOutOfIsNotShownAgain()
    {
        ProgramDriver.ToMainMenu();
        Assert.True(Popup.Instance.Show("h", "b", false, OptOutType.StartCombatTips));
        ProgramDriver.ClickButton(Popup.Instance, "OptOutAndOKButton");
        Assert.False(Popup.Instance.IsVisible);
        Assert.False(Popup.Instance.Show("h", "b", false, OptOutType.StartCombatTips));
        // Clears the opt-out in the shared settings so later tests still get StartCombatTips
        // popups.
        Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType.StartCombatTips] = false;
    }

    /// <summary>A page queued in World's narrative queue shows the narrative window; its OK button works through the queue.</summary>
    [Fact]
    public void ANarrativePageQueuedInTheWorldIsShownUntilItsOkButtonTakesItOff()
    {
        ProgramDriver.ToMainMenu();
        World.Instance.QueueNarrativePage(NarrativePage.Create("", "text", ZenmevelRectangle.Create(100, 100, 400, 200),
            NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, null));
        Assert.True(ProgramDriver.RunUntil(() => NarrativeWindow.Instance.IsVisible, 10));
        ZenmevelButton ok = System.Linq.Enumerable.First(System.Linq.Enumerable.OfType<ZenmevelButton>(ProgramDriver.Controls(NarrativeWindow.Instance)));
        // Capped at three clicks so a queue that never empties fails the assertion instead of
        // looping.
        for (int i = 0; i < 3 && World.Instance.QueuedNarrativePages.Count > 0; i++) ProgramDriver.Click(ok);
        Assert.Empty(World.Instance.QueuedNarrativePages);
        Assert.True(ProgramDriver.RunUntil(() => !NarrativeWindow.Instance.IsVisible, 10));
    }
}

/*
 * A person plays the game screen beside AI players by sending Example commands. "click" names an
 * object path, "tap" gives board coordinates, and "frames" and "seconds" advance time. Start opens
 * the USA map with the given seats. Until waits second by second for a condition and asserts it.
 * ToBuilding brings the person to their first build turn, and BuildTorontoToDetroit lays two
 * tracks by hand. PlayPersonUntil plays plain turns for the person while the AI players take
 * theirs. The tests check the loan and bid counters, the map view, the bottom panel, building
 * track and delivering a good.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A person plays the game screen by clicks and taps, beside AI players.</summary>
public class HumanPlayerTests
{
    /// <summary>
    /// The instance is read anew at every use rather than stored.
    /// </summary>
    private GameState Game { get { return GameStateSingleton.getInstance(); } }

    private void Start(params string[] players)
    {
        Example.Start("game", new[] { "MAP_000_USA" }.Concat(players).ToArray());
        // Two frames run before any click.
        Example.Run("frames 2");
    }

    private void Until(Func<bool> done)
    {
        // The wait is capped at 120 simulated seconds, and the condition is asserted at the end.
        for (int i = 0; i < 120 && !done(); i++)
            Example.Run("seconds 1");
        Assert.True(done());
    }

    private static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

    private static string Sprite(string path) { return Example.Find(path).GetComponent<UISprite>().spriteName; }

    /// <summary>
    /// The prefix of the rail tile buttons, which the helpers finish with tile names such as
    /// "21-22".
    /// </summary>
    private const string Rails = "RailPanel/BottomCanvasContainer/BottomCanvas/BottomFrameRails/RailsCanvas/";

    /// <summary>No loans, a pass in the auction, the first build tile: the person builds first.</summary>
    private void ToBuilding()
    {
        // The loan button pressed with the counter untouched takes no loan. Pass followed by Bid
        // then hands the auction on.
        Example.Run("click LoanCanvas/LoanBtn");
        Until(() => Game.gamePhase == GameState.GamePhase.Bid && Game.current.IsHumanAndLocal);
        Example.Run("click BidCanvas/PassBtn");
        Example.Run("click BidCanvas/BidBtn");
        Until(() => Game.gamePhase == GameState.GamePhase.SelectActionTiles && Game.current.IsHumanAndLocal);
        Example.Run("click ActionCanvas/ActionCard2");
        Example.Run("click ActionCanvas/TakeBtn");
        Example.Run("frames 2");
    }

    private void BuildTorontoToDetroit()
    {
        // Commands.Output captures the printout of the rotations and the build.
        Example.Run("click " + Rails + "21-22");
        Example.Run("tap 1 1");
        Commands.Output("click RailPanel/RotateBtn", "click RailPanel/RotateBtn", "click RailPanel/RotateBtn", "click RailPanel/BuildBtn");
        // The second tile is placed at (2,1) and rotated four times before it is built.
        Example.Run("click " + Rails + "22-21");
        Example.Run("tap 2 1");
        for (int i = 0; i < 4; i++)
            Example.Run("click RailPanel/RotateBtn");
        Example.Run("click RailPanel/BuildBtn");
    }

    [Fact]
    public void LoanCounterShowsFiveALoanWithinTheLimit()
    {
        Start("human", "ai", "ai");
        // With income at -8, the third press of the increase arrow is refused. After the decrease,
        // the counter shows 5.
        Game.current.incomeLevel = -8;
        string output = Commands.Output("click LoanCanvas/IncreaseArrow", "click LoanCanvas/IncreaseArrow", "click LoanCanvas/IncreaseArrow", "click LoanCanvas/DecreaseArrow");
        Assert.Contains("cannot click LoanCanvas/IncreaseArrow", output);
        Assert.Equal("5", Label("LoanCanvas/CoinTxt"));
        // One loan brings money to 15 and lowers income by one, from -8 to -9.
        Example.Run("click LoanCanvas/LoanBtn");
        Assert.Equal(15, Game.playersOrderInfo[0].moneyCount);
        Assert.Equal(-9, Game.playersOrderInfo[0].incomeLevel);
    }

    [Fact]
    public void BidCounterBidsOrPasses()
    {
        Start("human", "human", "ai");
        // Both people take no loan. The three seconds let the AI take its turn.
        Commands.Output("click LoanCanvas/LoanBtn", "frames 1", "click LoanCanvas/LoanBtn", "seconds 3");
        // Up, up, down leaves a bid of 1. Once that bid is placed, the lowest allowed bid becomes
        // 2.
        Commands.Output("click BidCanvas/IncreaseArrow", "click BidCanvas/IncreaseArrow", "click BidCanvas/DecreaseArrow");
        Assert.Equal("1", Label("BidCanvas/BidTxt"));
        Example.Run("click BidCanvas/BidBtn");
        Example.Run("frames 1");
        Assert.Equal(2, Game.currentBidMinimumLevel);
        // Player 2 then passes, and the log records it.
        string output = Commands.Output("click BidCanvas/PassBtn", "click BidCanvas/BidBtn", "frames 1");
        Assert.Contains("Player 2: passes", output);
    }

    [Fact]
    public void MapShowsOverTheLoanCanvasAndHides()
    {
        Start("human", "ai", "ai");
        Example.Run("click LoanCanvas/ShowMapBtn");
        // While the map is shown, the loan canvas cannot be found.
        Assert.Null(GameObject.Find("LoanCanvas"));
        Example.Run("click HideMapBtn");
        Assert.NotNull(GameObject.Find("LoanCanvas"));
    }

    /// <summary>The person plays plainly (no loans, passes, the first free tile, points) until done.</summary>
    private void PlayPersonUntil(Func<bool> done)
    {
        // At most 300 simulated seconds are played. The person acts only on their own turns.
        for (int i = 0; i < 300 && !done(); i++)
        {
            if (Game.current.IsHumanAndLocal)
            {
                switch (Game.gamePhase)
                {
                    case GameState.GamePhase.PlayerOrder:
                        Example.Run("click LoanCanvas/LoanBtn");
                        break;
                    case GameState.GamePhase.Bid:
                        Commands.Output("click BidCanvas/PassBtn", "click BidCanvas/BidBtn");
                        break;
                    case GameState.GamePhase.SelectActionTiles:
                        // Cards are tried from 1 upward until a click's printout starts with
                        // "clicked", meaning the first card that can still be taken.
                        for (int card = 1; !Commands.Output("click ActionCanvas/ActionCard" + card).StartsWith("clicked"); card++)
                        {
                        }
                        Example.Run("click ActionCanvas/TakeBtn");
                        break;
                    case GameState.GamePhase.BuildTrack:
                        // The build turn is ended with nothing built.
                        Example.Run("click FinishTurn");
                        break;
                    default:
                        // Points are chosen whenever that choice is pending. Otherwise the turn is
                        // finished and YesBtn confirms it.
                        Commands.Output(Game.isChoosingIncomeOrPoints ? "click ITVPCanvas/VPBtn" : "click FinishTurn", "click FinishMove/YesBtn");
                        break;
                }
            }
            Example.Run("seconds 1");
        }
        Assert.True(done());
    }

    [Fact]
    public void BottomPanelTabsAndSlideAreRememberedForEachPlayer()
    {
        Start("human", "ai", "ai");
        ToBuilding();
        PlayerInfo person = Game.current;
        Transform panel = GameObject.Find("RailPanel/BottomCanvasContainer").transform;
        // One toggle hides the tracks canvas and slides the panel below zero. A second toggle
        // slides it back to exactly 0.
        Commands.Output("click RailPanel/Toggles/ToggleTracks", "seconds 1");
        Assert.Equal(PlayerInfo.BottomTrackCanvas.None, person.bottomTrackCanvas);
        Assert.True(panel.localPosition.y < 0);
        Commands.Output("click RailPanel/Toggles/ToggleTracks", "seconds 1");
        Assert.Equal(0f, panel.localPosition.y);

        // Choosing Cities marks the tab as tapped and stores the choice on the player.
        Example.Run("click Cities");
        Assert.Equal("tab_tapped", Sprite("Cities"));
        Assert.Equal(PlayerInfo.BottomTrackCanvas.Cities, person.bottomTrackCanvas);
        Example.Run("click FinishTurn");
        Until(() => Game.gamePhase == GameState.GamePhase.MoveGoods);
        // The Tracks tab is shown during the goods turn.
        Assert.Equal("tab_tapped", Sprite("Tracks"));

        // On the person's next build turn, in round 2, the stored Cities tab is shown again, so
        // each player's choice is kept separately.
        PlayPersonUntil(() => Game.round == 2 && Game.gamePhase == GameState.GamePhase.BuildTrack && Game.current.IsHumanAndLocal);
        Example.Run("seconds 1");
        Assert.Equal("tab_tapped", Sprite("Cities"));
    }

    [Fact]
    public void TrackIsBuiltByHandOrTakenBack()
    {
        Start("human", "ai", "ai");
        ToBuilding();
        Example.Run("click " + Rails + "21-22");
        Example.Run("tap 1 1");
        // With a single rotation the first tile is refused, and a pop-up gives the reason.
        Assert.Contains("[pop-up] NOT ALLOWED | New track must start at a city or your own track.", Commands.Output("click RailPanel/RotateBtn", "click RailPanel/BuildBtn"));
        // Removing the tile leaves no track in hand.
        Example.Run("click RailPanel/RemoveTrackBtn");
        Assert.Null(TrackController.getCurrentTrack());

        BuildTorontoToDetroit();
        // Two tracks cost 4, leaving 6 of the 10 money.
        Assert.Equal(10 - 4, Game.current.moneyCount);
        Assert.True(Game.aimanager.connectionsGraph.checkIfConnectionsAlreadyExist(Game.board.getBoardFieldHex(0, 1), Game.board.getBoardFieldHex(2, 0), Game.current.color));
        // A rail object now sits where the second tile was tapped.
        Assert.NotNull(VectorMap.mappedRails[2, 1]);
    }

    [Fact]
    public void GoodIsDeliveredByTappingItsCityOrCancelledAndPointsChosen()
    {
        Start("human", "ai", "ai");
        ToBuilding();
        BuildTorontoToDetroit();
        Example.Run("click FinishTurn");
        Until(() => Game.gamePhase == GameState.GamePhase.MoveGoods && Game.current.IsHumanAndLocal);
        PlayerInfo person = Game.current;

        // Tapping Toronto, picking its good 2 and direction 3 moves the good's token down to y
        // -4.33. Cancelling returns it to -0.6. Both values are compared to two decimals.
        Commands.Output("tap 0 1", "seconds 2", "click MapCanvas/TorontoGood2", "click Directions/Dir3");
        Assert.Equal(-4.33f, GameObject.Find("MapCanvas/TorontoGood2").transform.position.y, 2);
        Commands.Output("click CancelBtn", "seconds 3");
        Assert.Equal(-0.6f, GameObject.Find("MapCanvas/TorontoGood2").transform.position.y, 2);

        // Finishing the turn delivers the good and removes its token. The player is then asked to
        // choose between income and points.
        Commands.Output("tap 0 1", "seconds 2", "click MapCanvas/TorontoGood2", "click Directions/Dir3", "click FinishTurn", "frames 2");
        Assert.Null(GameObject.Find("MapCanvas/TorontoGood2"));
        Assert.True(Game.isChoosingIncomeOrPoints);
        // Taking income instead of points leaves income at 1.
        Example.Run("click ITVPCanvas/ITBtn");
        Assert.Equal(1, person.incomeLevel);
    }
}

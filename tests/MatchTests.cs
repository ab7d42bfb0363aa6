/*
 * Plays whole matches the way a player would. Each test starts from the menu through
 * MenuTests.StartMatch, then acts only through Player commands and Engine time, reading whatever
 * GameUI the controller-tagged object holds. Reveal waits frame by frame until a seat can tap,
 * collecting the faces the played card showed on the way. Play pairs one Reveal with one tap per
 * card, so tests can reach a given card before checking scores, combos, bonus cards, the
 * challenge, pause and results.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Matches started from the menu, through the player's scenes and presses.</summary>
public class MatchTests : Fresh
{
    /// <summary>
    /// Indexed by seat. The results screen shows these names upper-cased.
    /// </summary>
    static readonly string[] names = { "ana", "bia", "caio" };

    public MatchTests() => Player.Start();

    /// <summary>
    /// Found again on each use, so after a restart it reads the GameUI that exists at that point.
    /// </summary>
    static GameUI Game => GameObject.FindWithTag(SMState.controllerTag).GetComponent<GameUI>();

    /// <summary>
    /// Names are chosen by seat, so Start(1, 0, 2) types ana into seat 0 and caio into seat 2.
    /// </summary>
    static void Start(int mode, params int[] seats) =>
        MenuTests.StartMatch(mode, seats, seats.Select(s => names[s]).ToArray());

    /// <summary>
    /// Player refuses a tap on a button that is hidden or not interactable, as the countdown check
    /// shows.
    /// </summary>
    static bool CanTap(Button b) => b.gameObject.activeInHierarchy && b.interactable;

    static void Tap(int seat) => MenuTests.Do($"click playerButtons[{seat}]");

    /// <summary>Lets frames pass until a seat can tap or the results show; returns the sprites the played card showed.</summary>
    static List<string> Reveal()
    {
        var seen = new List<string>();
        // The 2500-frame cap makes a stalled match fail instead of hanging.
        for (int frame = 0; frame < 2500 && !Game.playerButtons.Any(CanTap) && !Game.ResultUI.activeSelf; frame++)
        {
            Engine.Run(0);
            // The pattern also skips a null sprite. A face is recorded only when it differs from
            // the last one recorded, so a bonus face followed by its card gives two entries.
            if (Game.playedCard.sprite?.name is string shown && seen.LastOrDefault() != shown)
                seen.Add(shown);
        }
        return seen;
    }

    /// <summary>Plays the given cards, each tapped by seat(card).</summary>
    static void Play(int cards, System.Func<int, int> seat)
    {
        // seat gets the card index from 0, so card % 2 alternates seats 0 and 1.
        for (int card = 0; card < cards; card++)
        {
            Reveal();
            Tap(seat(card));
        }
    }

    [Fact]
    public void CardsRevealAfterCountdownAndEachTap()
    {
        // In mode 0 with two seats, a tap at 4.7 seconds is still refused, and the first card is
        // up by 4.8. After a tap, the next card shows between 1.7 and 1.8 seconds later, with the
        // buttons off until then.
        Start(0, 0, 1);
        Engine.Run(4.7f);
        Assert.Equal("playerButtons[0] cannot be pressed", Player.Execute("click playerButtons[0]"));
        Engine.Run(0.1f);
        Assert.Same(Game.cardList[0], Game.playedCard.sprite);
        Tap(0);
        Engine.Run(1.7f);
        Assert.False(Game.playerButtons[1].interactable);
        Engine.Run(0.1f);
        Assert.Same(Game.cardList[1], Game.playedCard.sprite);
        // All 36 cards are distinct, and they are not in cardList[0] to cardList[35] order.
        Assert.Equal(36, Game.cardList.Distinct().Count());
        Assert.NotEqual(Enumerable.Range(0, 36).Select(i => $"cardList[{i}]"), Game.cardList.Select(c => c.name));
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(1, 3)]
    [InlineData(2, 3)]
    public void SameSeatTwiceScoresComboOnlyInComboModes(int mode, int score)
    {
        // Seat 0 taps cards 0 and 1, and seat 1 taps card 2. The repeat adds 1 in mode 0 and 2 in
        // modes 1 and 2, for totals of 2 or 3. The unused seat stays at -1, and the bonus sprite
        // index is the total minus 2.
        Start(mode, 0, 1);
        Play(3, card => card < 2 ? 0 : 1);
        Assert.Equal(new[] { score, 1, -1 }, Game.playerScore);
        Assert.Equal(mode > 0, Game.playerCombos[0].gameObject.activeSelf);
        Assert.Equal(mode > 0, Game.playerCombos[0].played.Contains("appear-combo"));
        Assert.Equal($"bonusSprites[{score - 2}]", Game.playerBonusFX[0].bonusImage.sprite.name);
        Assert.False(Game.playerCombos[1].gameObject.activeSelf);
    }

    [Theory]
    [InlineData(new[] { 0, 1, 0, 1, 0, 2 })]
    [InlineData(new[] { 0, 1 })]
    public void BonusCardsComeAtTheirCardsAndScore(int[] cycle)
    {
        // The seats are the distinct entries of the cycle: {0,1,0,1,0,2} plays three seats and
        // {0,1} plays two, all in mode 1.
        var seats = cycle.Distinct().ToArray();
        Start(1, seats);
        int last = -1;
        var hands = new List<int>();
        var specials = new List<int>();
        for (int card = 0; card < 36; card++)
        {
            var before = (int[])Game.playerScore.Clone();
            var seen = Reveal();
            // A hand card shows a cardHand face before the card itself. cardHandPlayer names the
            // seat it is meant for.
            bool hand = seen.Any(s => s.StartsWith("cardHand")), special = seen.Contains("cardSpecial");
            int named = System.Array.IndexOf(names, Game.cardHandPlayer.text.ToLower());
            // Seats are sorted by their score before this card, highest first. An absent seat at
            // -1 sorts last, and the stable sort keeps ties in seat order.
            var ranking = Enumerable.Range(0, 3).OrderByDescending(s => before[s]).ToArray();
            if (hand)
            {
                hands.Add(card);
                // At card 24 the named seat must be the lowest-ranked seat in play, and at card 32
                // the second-ranked. For other hand cards the expectation is named itself, so only
                // a known name is required.
                Assert.Equal(card == 24 ? ranking[seats.Length - 1] : card == 32 ? ranking[1] : named, named);
            }
            if (special)
                specials.Add(card);
            // The named seat takes hand cards, except card 16, which goes to the cycle's seat to
            // check the lower award. A hand card scores 3 for the named seat and 1 for another; a
            // special scores 3; a repeat by the last seat scores 2; anything else scores 1.
            int seat = hand && card != 16 ? named : cycle[card % cycle.Length];
            Tap(seat);
            int expected = hand ? (seat == named ? 3 : 1) : special ? 3 : seat == last ? 2 : 1;
            Assert.Equal(before[seat] + expected, Game.playerScore[seat]);
            last = seat;
        }
        // Counting from card 0, hand cards fall at 8, 16, 24 and 32, and specials at 14 and 28.
        Assert.Equal(new[] { 8, 16, 24, 32 }, hands);
        Assert.Equal(new[] { 14, 28 }, specials);
    }

    [Fact]
    public void ChallengePreviewsFourCardsThenFourTapsScoreTwoAndResetCombo()
    {
        // After 18 alternating cards, ten seconds of pause must not bring up the challenge; it
        // shows only after resuming. Its text appears after 3 seconds and the preview with the
        // countdown after 6.
        Start(2, 0, 1);
        Play(18, card => card % 2);
        MenuTests.Do("click PauseBt", "wait 10");
        Assert.False(Game.ChallengeUI.activeSelf);
        MenuTests.Do("click ResumeGame");
        Assert.True(Game.ChallengeUI.activeSelf);
        Assert.False(Game.GameHandsUI.activeSelf);
        Engine.Run(3);
        Assert.True(Game.ChallengeText.activeSelf);
        Engine.Run(3);
        Assert.True(Game.ChallengePreview.activeSelf);
        Assert.True(Game.countDown.activeSelf);

        var seen = Reveal();
        // The four previews are the next cards in the deck, 18 to 21, in order.
        var previews = Game.cardList.Skip(18).Take(4).ToArray();
        Assert.Equal(previews.Select(c => c.name), seen.Where(s => s.StartsWith("cardList")));
        Assert.Equal(previews, Game.PreviewCards.Select(i => i.sprite));
        Assert.True(Game.ChallengeResult.activeSelf);
        Assert.Same(previews[0], Game.ChallengeCards[0].sprite);

        var score = Game.playerScore[1];
        // Each tap uncovers the next preview card and puts cardCover on the one before. The fourth
        // tap ends the challenge and gives seat 1 two points per card, 8 in all.
        for (int tap = 1; tap < 4; tap++)
        {
            Tap(1);
            Assert.Same(previews[tap], Game.ChallengeCards[tap].sprite);
            Assert.Same(Game.cardCover, Game.ChallengeCards[tap - 1].sprite);
        }
        Tap(1);
        Assert.Equal(score + 8, Game.playerScore[1]);
        Assert.False(Game.ChallengeResult.activeSelf);

        // Seat 1 then taps twice, scoring 1 and then 2. The combo starts over after the challenge,
        // so the first tap does not count as a repeat.
        Play(2, card => 1);
        Assert.Equal(score + 8 + 1 + 2, Game.playerScore[1]);
    }

    [Fact]
    public void PauseHoldsTheRevealAndResumeBringsTheStarBack()
    {
        // Card 8 is a hand card. A 5-second pause must leave cardSwap unplayed and card 7 showing,
        // with no seat able to tap. After resuming, the hand face and starFX appear; pausing hides
        // the star and resuming brings it back. Once card 8 is revealed, the star is off.
        Start(1, 0, 1);
        Play(8, card => card % 2);
        int swaps = Game.cardSwap.played.Count;
        MenuTests.Do("click PauseBt", "wait 5");
        Assert.Equal(swaps, Game.cardSwap.played.Count);
        Assert.Same(Game.cardList[7], Game.playedCard.sprite);
        Assert.DoesNotContain(Game.playerButtons, CanTap);
        MenuTests.Do("click ResumeGame", "wait 0.3");
        Assert.StartsWith("cardHand", Game.playedCard.sprite.name);
        Assert.True(Game.starFX.activeSelf);
        MenuTests.Do("click PauseBt");
        Assert.False(Game.starFX.activeSelf);
        MenuTests.Do("wait 5", "click ResumeGame");
        Assert.True(Game.starFX.activeSelf);
        Reveal();
        Assert.Same(Game.cardList[8], Game.playedCard.sprite);
        Assert.False(Game.starFX.activeSelf);
    }

    [Fact]
    public void ResultsShowTheWinner1Point5SecondsAfterTheLastCard()
    {
        Start(0, 0, 1, 2);
        // Each six-card round gives seat 0 three taps, seat 1 two and seat 2 one, at 1 point each
        // in mode 0. Over 6 rounds that totals 18, 12 and 6. Results must appear between 1.4 and
        // 1.5 seconds after the last tap.
        Play(36, card => card % 6 < 3 ? 0 : card % 6 < 5 ? 1 : 2);
        Engine.Run(1.4f);
        Assert.False(Game.ResultUI.activeSelf);
        Engine.Run(0.1f);
        Assert.True(Game.ResultUI.activeSelf);
        Assert.False(Game.GameplayUI.activeSelf);
        Assert.True(Game.VencedorUI.activeSelf);
        Assert.Equal(new[] { "ANA", "BIA", "CAIO" }, Game.resultName.Take(3).Select(t => t.text));
        // Only the winner's score carries the " pontos" suffix.
        Assert.Equal(new[] { "18 pontos", "12", "6" }, Game.resultScore.Take(3).Select(t => t.text));
        Assert.Same(Game.playerBanners[0], Game.resultBanner.sprite);
        Assert.Equal(new[] { Game.playerColor[1], Game.playerColor[2] }, Game.resultSprite.Take(2).Select(i => i.sprite));
        Assert.True(Game.resultBox[1].activeSelf);
    }

    [Theory]
    [InlineData(new[] { 5, 5, 3 }, "ana bia caio", 1)]
    [InlineData(new[] { 2, 7, 4 }, "bia caio ana", 2)]
    [InlineData(new[] { 4, 4, 4 }, "ana bia caio", 0)]
    [InlineData(new[] { 3, 6, 6 }, "bia caio ana", 1)]
    [InlineData(new[] { 3, -1, 6 }, "caio ana", -1)]
    public void ResultsRankSeatsAndShowTies(int[] scores, string ranking, int thirdBadge)
    {
        // A negative score marks an absent seat. Thirty-five cards go round the seats in turn.
        // Before the last tap the scores are overwritten, one lower for the seat about to tap, so
        // that tap's single point leaves exactly the given scores.
        var seats = Enumerable.Range(0, 3).Where(s => scores[s] >= 0).ToArray();
        Start(0, seats);
        Play(35, card => seats[card % seats.Length]);
        Reveal();
        Game.playerScore = scores.Select((score, seat) => seat == seats[0] ? score - 1 : score).ToArray();
        Tap(seats[0]);
        MenuTests.Do("wait 1.5");

        // A tie at the top shows EmpateUI and puts the first name in resultName[3]; otherwise
        // VencedorUI shows and it goes in resultName[0]. Second place gets badge 0 on a tie and 1
        // otherwise. thirdBadge is -1 when only two play. For example, in {3, 6, 6} bia and caio
        // tie and ana is third with badge 1.
        var order = ranking.ToUpper().Split(' ');
        var top = scores.OrderByDescending(s => s).ToArray();
        bool draw = top[0] == top[1];
        Assert.Equal(draw, Game.EmpateUI.activeSelf);
        Assert.Equal(!draw, Game.VencedorUI.activeSelf);
        Assert.Equal(order[0], Game.resultName[draw ? 3 : 0].text);
        Assert.Equal(order[1], Game.resultName[1].text);
        Assert.Same(Game.playerBadges[draw ? 0 : 1], Game.resultBadges[1].sprite);
        Assert.Equal(seats.Length == 3, Game.resultBox[1].activeSelf);
        if (thirdBadge >= 0)
        {
            Assert.Equal(order[2], Game.resultName[2].text);
            Assert.Same(Game.playerBadges[thirdBadge], Game.resultBadges[2].sprite);
        }
        // The winner's name is black only when caio wins outright.
        Assert.Equal(!draw && order[0] == "CAIO", Game.resultName[0].color.Equals(Color.black));
    }

    [Fact]
    public void RestartKeepsThePlayersAndHomeReturnsToAFreshMenu()
    {
        // Seats 0 and 2 in mode 1. After muting, pausing and restarting, the scores are back to 0
        // with seat 1 at -1, and the names, hidden seat and mute all remain.
        Start(1, 0, 2);
        var manager = GameManager.instance;
        Play(2, card => 0);
        MenuTests.Do("click MuteSFX", "click PauseBt", "click RestartGame");
        Assert.Equal(new[] { 0, -1, 0 }, Game.playerScore);
        Assert.Equal("CAIO", Game.playerComboNames[2].text);
        Assert.False(Game.playerButtons[1].gameObject.activeSelf);
        Assert.True(Game.soundOff.activeSelf);

        Play(1, card => 2);
        // Going home from a paused match must land on the main menu, still muted, with the first
        // GameManager as the only one in the scene.
        MenuTests.Do("click PauseBt", "click OpenHome");
        var menu = GameObject.FindWithTag(SMState.controllerTag).GetComponent<MenuUI>();
        Assert.Same(menu.MainMenuUI, menu.currentUI);
        // Opened once: the scene's own manager, a duplicate, enters no state.
        Assert.Null(menu.previousUI);
        Assert.True(menu.MainMenuUI.activeInHierarchy);
        Assert.True(menu.soundOff.activeSelf);
        Assert.Same(manager, GameManager.instance);
        Assert.Single(Engine.objects, g => g.GetComponent<GameManager>() != null);
    }
}

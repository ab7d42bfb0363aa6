/*
 * Drives one match of a three-seat tapping card game. GameSetup shuffles the deck, reads the
 * active seats and picks the mode; StartGame then enters a loop in which PlayNextCard decides what
 * comes next, the CardSwap coroutine shows cardList[playRound] and advances playRound, and a tap
 * in OnPlayerScore scores it and calls PlayNextCard again. playRound drives everything: its
 * multiples schedule bonus cards and the challenge round, and reaching the deck length ends the
 * game with a ranked result screen. The coroutines wait while PauseUI is active, so pausing holds
 * the sequence between steps. GameSetup must run before StartGame, since it fills playersData and
 * playerScore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : UIController
{
    /// <summary>
    /// cardCover also marks that no card has been dealt yet, which ResumeGame checks; cardSpecial
    /// is laid over the dealt card for a fever bonus.
    /// </summary>
    public Sprite cardCover, cardSpecial;
    /// <summary>
    /// Indexed by seat and shown during a hand bonus, while cardHandPlayer carries that seat's
    /// name.
    /// </summary>
    public Sprite[] cardHand;
    public Text cardHandPlayer;
    /// <summary>
    /// The deck; ShuffleCardDeck reorders it, and its length is the number of deals before the game
    /// ends.
    /// </summary>
    public Sprite[] cardList;
    public Image playedCard;
    public Animator cardSwap;

    private GamePlayers playersData;
    /// <summary>
    /// The per-seat arrays are indexed 0 to 2, like playersData.activePlayer, and each needs at
    /// least three entries.
    /// </summary>
    public Button[] playerButtons;
    public UIBonusPoints[] playerBonusFX;
    public Animator[] playerCombos;
    public Text[] playerComboNames;
    /// <summary>
    /// Index of the next card to deal. CardSwap advances it only after the card is shown, so
    /// between deals it equals the number of cards already dealt.
    /// </summary>
    [SerializeField]private int playRound;
    /// <summary>
    /// Points per seat, with -1 for a seat left out of the game so that ranking never prefers it.
    /// </summary>
    public int[] playerScore;
    /// <summary>
    /// Seat indices in ranking order. SetWinners refills it for the result screen and for the loser
    /// and second-place bonuses.
    /// </summary>
    [SerializeField]private Winners winners;
    /// <summary>
    /// In resultName and resultScore, slots 0 to 2 show first, second and third, and slot 3 is the
    /// shared line used when first and second tie.
    /// </summary>
    public Text[] resultName;
    public Image[] resultSprite;
    public Image[] resultBadges;
    public Image resultBanner;
    public Sprite[] playerBanners;
    public Sprite[] playerColor;
    public Sprite[] playerBadges;
    public Text[] resultScore;
    public GameObject[] resultBox;
    
    public GameObject GameHandsUI;
    public GameObject countDown;
    public GameObject starFX;
    public GameObject tapaLogo;
    public GameObject GameplayUI;
    public GameObject PauseUI;
    public GameObject ResultUI;
    public GameObject EmpateUI;
    public GameObject VencedorUI;
    public GameObject PauseBt;
    public GameObject ChallengeUI, ChallengeText, ChallengeResult, ChallengePreview;
    /// <summary>
    /// PreviewCards fills left to right as challenge cards are dealt; ChallengeCards then reveals
    /// them again, one per tap.
    /// </summary>
    public Image[] PreviewCards, ChallengeCards;
    
    /// <summary>
    /// comboMode turns on doubling and the timed bonuses; desafioMode adds the challenge round, and
    /// challengeMode marks that round while it runs.
    /// </summary>
    private bool comboMode, desafioMode, challengeMode;
    /// <summary>
    /// Each bonus flag is set by PlayNextCard before a deal and cleared by the first tap that
    /// follows.
    /// </summary>
    private bool bonusHandMode, bonusSpecialMode;
    /// <summary>
    /// Counts up from 0 as challenge cards are dealt, then down by one per tap while their result
    /// is shown.
    /// </summary>
    private int challengeRounds;
    private int bonusHandIndex;
    private int tempBonusScore;
    /// <summary>
    /// -1 means no seat has scored yet, so the first tap can't count as a combo.
    /// </summary>
    private int lastPlayerPoint = -1;
    /// <summary>
    /// Seconds between automatic deals during the challenge, when no tap is needed to advance.
    /// </summary>
    private float challengeSwapTime = 3f;
    
    // Start is called before the first frame update
    void Start()
    {
        // Opens with the card face down and the countdown shown; sound 2 is the same one
        // ComboCounter plays when it brings the countdown back.
        sfxPlayer.PlaySFX(2);
        playedCard.sprite = cardCover;
        starFX.SetActive(false);
        countDown.SetActive(true);
        tapaLogo.SetActive(true);
    }

    /// <summary>
    /// Expects GameSetup to have run already, because dealing reads playersData and the mode flags.
    /// </summary>
    public void StartGame()
    {
        GameplayUI.SetActive(true);
        PlayNextCard();
    }

    public void RestartGame()
    {
        sfxPlayer.PlaySFX(5);
        GameManager.instance.OpenGame();
    }

    public void OpenHome()
    {
        sfxPlayer.PlaySFX(5);
        GameManager.instance.OpenHome();
    }
    
    /// <summary>
    /// The hidden screen is kept in previousUI, and starFX is hidden so that ResumeGame can decide
    /// whether to bring it back.
    /// </summary>
    public void OpenPause()
    {
        sfxPlayer.PlaySFX(4);
        if (currentUI != null)
        {
            currentUI.SetActive(false);
            previousUI = currentUI;
        }

        currentUI = PauseUI;
        currentUI.SetActive(true);

        starFX.SetActive(false);
    }

    public void ResumeGame()
    {
        sfxPlayer.PlaySFX(4);
        if (currentUI != null)
        {
            currentUI.SetActive(false);
            previousUI = currentUI;
        }

        // starFX returns only while a bonus card sits over the dealt one. After a normal deal
        // playRound already points past the card shown, so the sprite equals cardList[playRound -
        // 1]. The cover test comes first, so that index isn't read as -1 before the first deal.
        if (playedCard.sprite != cardCover)
        {
            if (playedCard.sprite != cardList[playRound - 1])
            {
                starFX.SetActive(true);
            }
        }
    }

    public void UpdateUI()
    {
    }

    public void GameSetup()
    {
        ShuffleCardDeck();
        SetPlayers();
        // GameMode 1 gives combos only, 2 adds the challenge round, and any other value plays
        // plain rounds.
        if (GameManager.instance.GameMode == 1)
        {
            comboMode = true;
            desafioMode = false;
        }
        else if (GameManager.instance.GameMode == 2)
        {
            comboMode = true;
            desafioMode = true;
        }
        else
        {
            comboMode = false;
            desafioMode = false;
        }
    }
    
    private void ShuffleCardDeck()
    {
        // Each card gets a random sort key and the deck is ordered by those keys, which gives a
        // random permutation of the same cards.
        var rand = new System.Random();

        //Shuffle card deck
        cardList = cardList.OrderBy(x => rand.Next()).ToArray();
    }

    private void SetPlayers()
    {
        playersData = GameManager.instance.Players;
        GameHandsUI.SetActive(true);
        // The game always uses three seats, whether or not each one plays.
        playerScore = new int[3];
        //setup players
        for (int i = 0; i < 3; ++i)
        {
            if (playersData.activePlayer[i])
            {
                InitPlayer(i);
            }
            else
            {
                // An inactive seat's button is hidden, so it can never reach OnPlayerScore.
                deInitPlayer(i);
            }
        }
    }

    private void InitPlayer(int p)
    {
        playerButtons[p].gameObject.SetActive(true);
        playerComboNames[p].text = playersData.playerName[p];
        playerScore[p] = 0;
    }

    private void deInitPlayer(int p)
    {
        playerButtons[p].gameObject.SetActive(false);
        playerScore[p] = -1;
    }

    /// <summary>
    /// Scores a tap by seat p. Only one rule applies per tap, checked in this order: a challenge
    /// gives 2; a hand bonus gives 3 to the named seat and 1 to any other; fever gives 3; in
    /// comboMode, a seat that also scored the previous card gets 2; anything else gives 1.
    /// </summary>
    public void OnPlayerScore(int p)
    {
        //tempBonus = 1 = simple score
        tempBonusScore = 1;

        //check combo score state when triggered and reset after
        if (challengeMode)
        {
            tempBonusScore = 2;
            sfxPlayer.PlaySFX(10);            
        }
        else if (bonusHandMode)
        {
            // Cleared before the seat is checked, so a wrong-hand tap also uses up the bonus.
            bonusHandMode = false;
            //tempBonus = 3 = random bonus when right hand
            if (bonusHandIndex == p)
            {
                tempBonusScore += 2;
                sfxPlayer.PlaySFX(9);
            }
            //tempBonus = 1 = random bonus when wrong hand
            else
            {
                sfxPlayer.PlaySFX(3);
            }
        }
        else if (bonusSpecialMode)
        {
            bonusSpecialMode = false;
            //tempBonus = 3 = special bonus
            tempBonusScore = 3;
            sfxPlayer.PlaySFX(9);
        }
        else if (comboMode && lastPlayerPoint == p)
        {
            // For example, if seat 1 takes card 5 and then card 6, the second tap earns 2 and
            // plays that seat's combo animation.
            tempBonusScore = tempBonusScore * 2;
            playerCombos[p].gameObject.SetActive(true);
            playerCombos[p].Play("appear-combo", 0, 0.0f);
            sfxPlayer.PlaySFX(8);
        }
        else
        {
            sfxPlayer.PlaySFX(3);
        }

        playerScore[p] += tempBonusScore;
        playerBonusFX[p].PlayFX(tempBonusScore);
        lastPlayerPoint = p;
        
        if (challengeMode)
        {
            // Example: a challenge dealt at playRound 18 to 21 leaves playRound at 22. The first
            // tap leaves challengeRounds at 3, so slot 1 shows cardList[19] and slot 0 goes back
            // to the cover. The fourth tap reaches 0 and ends the challenge.
            challengeRounds--;
            if (challengeRounds <= 0)
            {
                challengeMode = false;
                // Prevents the first tap after the challenge from counting as a combo with the
                // last challenge tap.
                lastPlayerPoint = -1;
                playedCard.sprite = cardCover;
                playedCard.enabled = true;
                ChallengeResult.SetActive(false);
                // Challenge taps leave the buttons on, so every tap during the result counts; the
                // buttons go off only once the challenge ends.
                for (int i = 0; i < 3; i++)
                {
                    playerButtons[i].interactable = false;
                }
                PlayNextCard();
            }
            else
            {
                ChallengeCards[4 - challengeRounds].sprite = cardList[playRound - challengeRounds];
                ChallengeCards[4-challengeRounds-1].sprite = cardCover;        
            }
        }
        else
        {
            // Turning every button off before the next deal means only the first tap on each card
            // scores.
            for (int i = 0; i < 3; i++)
            {
                playerButtons[i].interactable = false;
            }
            PlayNextCard();
        }
        
    }

    private void OnGameEnded()
    {
        SetWinners();
        bool playThird = true;
        for (int i = 0; i < 3; i++)
        {
            if (!playersData.activePlayer[i])
            {
                playThird = false;
            }
        }
        // The third result box is hidden when fewer than three seats play.
        resultBox[1].SetActive(playThird);
        ShowResults();
    }

    private void ShowResults()
    {
        resultBadges[0].sprite = playerBadges[0];
        // When first and second tie, EmpateUI replaces VencedorUI and the tied leader goes in slot
        // 3 instead of the winner's banner.
        if (playerScore[winners.first] == playerScore[winners.second])
        {
            EmpateUI.SetActive(true);
            VencedorUI.SetActive(false);
            resultName[3].text = playersData.playerName[winners.first];
            resultScore[3].text = playerScore[winners.first].ToString();
            resultSprite[3].sprite = playerColor[winners.first];
            resultBadges[1].sprite = playerBadges[0];
        }
        else
        {
            EmpateUI.SetActive(false);
            VencedorUI.SetActive(true);
            resultName[0].text = playersData.playerName[winners.first];
            resultScore[0].text = playerScore[winners.first].ToString() + " pontos";
            resultBanner.sprite = playerBanners[winners.first];
            resultBadges[1].sprite = playerBadges[1];
        }

        // Badges follow the distinct scores. With scores {5,5,3}, first and second tie for the top
        // badge, and the third seat gets badge 1 because the third branch matches.
        if (playerScore[winners.third] == playerScore[winners.first])
        {
            resultBadges[2].sprite = playerBadges[0];
        }else if (playerScore[winners.third] == playerScore[winners.second])
        {
            resultBadges[2].sprite = playerBadges[1];
        }else if (playerScore[winners.first] == playerScore[winners.second])
        {
            resultBadges[2].sprite = playerBadges[1];
        }
        else
        {
            resultBadges[2].sprite = playerBadges[2];
        }
        
        resultName[1].text = playersData.playerName[winners.second];
        resultName[2].text = playersData.playerName[winners.third];
        resultScore[1].text = playerScore[winners.second].ToString();
        resultScore[2].text = playerScore[winners.third].ToString();
        resultSprite[0].sprite = playerColor[winners.second];
        resultSprite[1].sprite = playerColor[winners.third];

        if (winners.first == 2)
        {
            resultScore[0].color = Color.black;
            resultName[0].color = Color.black;
        }

        // Hiding the pause button stops pause from opening over the results.
        PauseBt.SetActive(false);
        GameplayUI.SetActive(false);
        ResultUI.SetActive(true);
        tapaLogo.SetActive(false);
        sfxPlayer.PlaySFX(1);
    }

    private void SetWinners()
    {
        //set first
        int maxValue = -1;
        // Three passes each pick the highest remaining score. Because the comparison is strict,
        // ties go to the lower seat: scores {5,7,5} give first 1, second 0, third 2. Starting from
        // -1 means a seat at -1 never wins a pass.
        for(int i = 0; i < 3; i++)
        {
            if (playerScore[i] > maxValue)
            {
                maxValue = playerScore[i];
                winners.first = i;
            }
        }
        //set second
        maxValue = -1;
        for(int i = 0; i < 3; i++)
        {
            if (playerScore[i] > maxValue && i != winners.first)
            {
                maxValue = playerScore[i];
                winners.second = i;
            }
        }
        //set third
        maxValue = -1;
        for(int i = 0; i < 3; i++)
        {
            if (playerScore[i] > maxValue && i != winners.first && i != winners.second)
            {
                maxValue = playerScore[i];
                winners.third = i;
            }
        }
    }

    //*
    //*POWER UP CALLS
    //*
    
    private void PlayNextCard()
    {
        // The game ends once every card has been dealt, with results 1.5 s later.
        if (playRound >= cardList.Length)
        {
            Invoke("OnGameEnded", 1.5f);
            return;
        }

        //Preview cards when is COMBO or DESAFIO mode
        if (playRound % 18 == 0 && playRound > 0 && comboMode && desafioMode && challengeMode == false)
        {
            OnComboCall();
            return;
        }

        // After four challenge deals the result screen replaces dealing, and OnPlayerScore resumes
        // dealing once the challenge has been tapped through.
        if (challengeMode && challengeRounds > 3)
        {
            OnEndCombo();
            return;
        }
        
        // Bonus schedule by playRound: 8 and 16 pick a random seat, 24 the trailing seat, and 32
        // and later multiples of 8 the second-ranked seat. Other multiples of 14 (14, 28, 42, 70)
        // give fever. 56 is a multiple of both and gets the multiple-of-8 bonus because that test
        // comes first.
        if (playRound % 8 == 0 && playRound > 0 && comboMode)
        {
            //set random bonus point
            if (playRound < 20)
            {
                OnRandomBonus();
            }
            else if (playRound < 30)
            {
                OnLoserBonus();
            }
            else
            {
                OnSecondBonus();
            }
        }
        //special fever bonus
        else if (playRound % 14 == 0 && playRound > 0 && comboMode)
        {
            OnSpecialBonus();
        }
        
        // The bonus flags are set before the coroutine starts, so CardSwap sees them for this
        // deal.
        StartCoroutine(CardSwap());
    }
    
    private IEnumerator CardSwap()
    {

        // A pause check follows each timed wait, so pausing holds the deal at that step.
        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        
        yield return new WaitForSeconds(1.5f);
        
        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        
        
        PauseBt.SetActive(true);
        cardSwap.SetTrigger("Swap");
        playedCard.gameObject.SetActive(true);
        if (bonusHandMode || bonusSpecialMode)
        {
            // Sound 11 announces a bonus deal; otherwise 5 plays, the same swap sound used when an
            // overlay flips back.
            sfxPlayer.PlaySFX(11);
        }
        else
        {
            sfxPlayer.PlaySFX(5);
        }
        yield return new WaitForSeconds(0.3f);

        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        
        // playRound still indexes the card being dealt here; it advances only at the end.
        playedCard.sprite = cardList[playRound];
        
        if (challengeMode)
        {
            // Slots 0 to 3 fill in deal order. The next deal runs on a timer because challenge
            // cards don't wait for a tap.
            PreviewCards[challengeRounds].sprite = cardList[playRound];
            challengeRounds++;
            Invoke("PlayNextCard", challengeSwapTime);
        }
        
        if (bonusHandMode)
        {
            // The hand card covers the dealt card for 3 s and names the seat that earns the bonus,
            // then flips back to cardList[playRound].
            playedCard.sprite = cardHand[bonusHandIndex];
            cardHandPlayer.text = playersData.playerName[bonusHandIndex];
            cardHandPlayer.enabled = true;
            starFX.SetActive(true);
            yield return new WaitForSeconds(3f);
            while (PauseUI.activeSelf)
            {
                yield return null;
            }
            cardSwap.SetTrigger("Swap");
            sfxPlayer.PlaySFX(5);
            cardHandPlayer.enabled = false;
            yield return new WaitForSeconds(0.3f);
            playedCard.sprite = cardList[playRound];
            starFX.SetActive(false);
        }
        
        if (bonusSpecialMode)
        {
            playedCard.sprite = cardSpecial;
            starFX.SetActive(true);
            yield return new WaitForSeconds(3f);
            while (PauseUI.activeSelf)
            {
                yield return null;
            }
            cardSwap.SetTrigger("Swap");
            sfxPlayer.PlaySFX(5);
            yield return new WaitForSeconds(0.3f);
            playedCard.sprite = cardList[playRound];
            starFX.SetActive(false);
            
        }

        // The buttons come back only here, after any overlay has flipped back.
        for (int i = 0; i < 3; i++)
        {
            playerButtons[i].interactable = true;
        }

        // From here playRound counts the cards dealt, which ResumeGame and SetCardComboResult
        // count back from.
        playRound++;
    }

    //*
    //*POWER UPS
    //*
    //set bonus round where random hand gives 3 points instead of 1
    void OnRandomBonus()
    {
        // bonusHandIndex names the seat whose tap earns +2 and whose hand card and name CardSwap
        // shows.
        bonusHandMode = true;
        // The upper bound is exclusive, so any of seats 0 to 2 can be drawn; an unused seat is
        // drawn again.
        do
            bonusHandIndex = UnityEngine.Random.Range(0,3);
        while (!playersData.activePlayer[bonusHandIndex]);
    }

    //set bonus round where last player will have extra points
    void OnLoserBonus()
    {
        bonusHandMode = true;
        // Ranks the current scores to target the trailing seat: third with three players,
        // otherwise second, which is last of two. Ties rank the lower seat higher, so among tied
        // trailers the higher seat is picked.
        SetWinners();
        bool playThird = true;

        for (int i = 0; i < 3; i++)
        {
            if (!playersData.activePlayer[i])
            {
                playThird = false;
            }
        }

        if (playThird)
        {
            bonusHandIndex = winners.third;
        }
        else
        {
            bonusHandIndex = winners.second;
        }
    }
    
    //set bonus round where second player will have extra points
    void OnSecondBonus()
    {
        bonusHandMode = true;
        // Ranks afresh, so the bonus goes to whoever is second at this deal.
        SetWinners();
        bonusHandIndex = winners.second;
    }

    //set bonus round where 'FEVER' will give 3 points to the next scoring player
    void OnSpecialBonus()
    {
        bonusSpecialMode = true;
    }

    //*
    //*POISON CALLS
    //*

    //set poison room #desafio where you will need combos to count card score
    void OnComboCall()
    {
        // No card is dealt here. PlayNextCard returns after this call, and the challenge cards
        // start on the next PlayNextCard at the same playRound.
        challengeMode = true;
        // Starting at 0 makes CardSwap fill PreviewCards from slot 0.
        challengeRounds = 0;
        countDown.SetActive(false);
        // Clears the four preview slots left from a previous challenge.
        for (int i = 0; i < 4; i++)
        {
            PreviewCards[i].sprite = cardCover;
        }

        // Started by name, like the Invoke calls, so renaming ComboCounter, PlayNextCard or
        // OnGameEnded breaks those calls without a compile error.
        StartCoroutine("ComboCounter");
    }

    //play animation for preview card list before game starts
    IEnumerator ComboCounter()
    {
        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        // The intro takes about 8 s without pauses: 2 s, then ChallengeUI for 3 s, then
        // ChallengeText for 3 s.
        yield return new WaitForSeconds(2f);
        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        // Hides the card and the hands while the challenge screens cover the table.
        playedCard.enabled = false;
        GameHandsUI.SetActive(false);
        ChallengeUI.SetActive(true);
        sfxPlayer.PlaySFX(6);
        yield return new WaitForSeconds(3f);
        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        ChallengeText.SetActive(true);
        yield return new WaitForSeconds(3f);
        while (PauseUI.activeSelf)
        {
            yield return null;
        }
        ChallengeText.SetActive(false);
        ChallengeUI.SetActive(false);
        playedCard.sprite = cardCover;
        playedCard.enabled = true;
        // Ends with the cover up, the preview strip empty and countDown shown, with the same sound
        // as Start.
        ChallengePreview.SetActive(true);
        countDown.SetActive(true);
        sfxPlayer.PlaySFX(2);
    }

    //play animation for COMBO result after challenge card list ended
    void OnEndCombo()
    {
        // Swaps the preview strip for the result strip and brings the hands back, so the seats can
        // tap through the challenge cards.
        playedCard.enabled = false;
        ChallengePreview.SetActive(false);
        GameHandsUI.SetActive(true);
        ChallengeResult.SetActive(true);
        SetCardComboResult();
    }

    void SetCardComboResult()
    {
        sfxPlayer.PlaySFX(7);
        for (int i = 0; i < 4; i++)
        {
            ChallengeCards[i].sprite = cardCover;    
        }

        // playRound has advanced once per challenge deal, so playRound - 4 is the first of the
        // four; for a challenge at 18 it is cardList[18]. The other slots stay covered until
        // OnPlayerScore reveals them.
        ChallengeCards[0].sprite = cardList[playRound - 4];
    }
}

/*
 * Runs a gumball purchase: PayForReward deducts the current gumball cost, then GetRandomReward
 * draws a reward from GameManager's availableRewards, applies it to GameManager state, shows it
 * with a Spine SkeletonGraphic or an icon, and tints the two gumball images by reward type. The
 * draw passes each reward through a type roll, an availability check, a subcategory roll and an
 * already-owned check, then picks among the survivors weighted by probability. After applying, it
 * saves notifications and commits and syncs user data through GameUserData. currentReward keeps
 * the last drawn reward so OnEnable can play its sound.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using TinyRoar.Framework;
using UnityEngine.EventSystems;
using static Reward;

public class GetRewardContainer : MonoBehaviour
{
    public Image rewardIcon;
    public SkeletonGraphic skeletonGraphic;
    public Image GumBallOneImage;
    public Image GumBallTwoImage;
    public Color CharacterColor;
    public Color BackgroundColor;
    public Color PowerUpColor;
    public GameObject Tutorial;

    /// <summary>
    /// Set only by GetRandomReward; PlaySound reads it each time this object is enabled.
    /// </summary>
    private Reward currentReward;

    private void OnEnable()
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // For character and clothes rewards the clip name is the character's name plus "Happy0"
        // and a digit; UnityEngine's integer Random.Range excludes its upper bound, so the digit
        // is 1 to 4, giving names ending "Happy01" to "Happy04". Background and power-up rewards
        // play nothing.
        switch (currentReward.rewardType)
        {
            case RewardType.Character:
                if (SoundManager.Instance.AllowSoundeffect)
                {
                    SoundManager.Instance.Play(GameManager.instance.GetCharacterName((int)currentReward.characterId) + "Happy0" + Random.Range(1, 5), SoundManager.SoundType.Soundeffect);
                }
                break;
            case RewardType.Clothes:
                if (SoundManager.Instance.AllowSoundeffect)
                {
                    SoundManager.Instance.Play(GameManager.instance.GetCharacterName((int)currentReward.characterId) + "Happy0" + Random.Range(1, 5), SoundManager.SoundType.Soundeffect);
                }
                break;
            case RewardType.Background:
                break;
            case RewardType.PowerUp:
                break;
            default:
                break;
        }
    }

    public void PayForReward()
    {
        // The cost check comes first; with too few coins nothing is spent and the NoMoney layer is
        // shown instead. The clamp keeps the balance at zero or above.
        if (GameManager.instance.currentCoins >= GameManager.instance.CurrentGumballCost)
        {
            GameManager.instance.currentCoins = Mathf.Clamp(GameManager.instance.currentCoins - GameManager.instance.CurrentGumballCost, 0, GameManager.instance.currentCoins);
            // The cost is not raised here, so GetRandomReward still sees the price just paid when
            // it checks for a first purchase; Gumball.UpdateGumballPrice is what adds
            // additionalGumballCost.
            GetRandomReward();

            // Expects an Animator three parents up the hierarchy with a "Buy" state.
            Animator anim = transform.parent.parent.parent.GetComponent<Animator>();
            anim.Play("Buy");
        }
        else
            UIManager.Instance.Switch(Layer.NoMoney, UIAction.Show);
    }

    private void GetRandomReward()
    {
        // Two independent rolls in hundredths: the first decides which reward types are allowed,
        // the second filters rewards by their own probability.
        Reward newReward = GetNewReward((float)RandomGenerator.Instance.Next(0, 100) / 100, (float)RandomGenerator.Instance.Next(0, 100) / 100);

        // Cost still at its starting value means first purchase, which always gives a character
        // with id 1 to 4, never 0, as a Reward of its own so availableRewards stays as it was.
        if (GameManager.instance.CurrentGumballCost == GameManager.instance.startingGumballCost)
        {
            Tutorial.SetActive(true);
            if (Application.isEditor)
                Print.Log("First gumball. Give character!");
            newReward = new Reward();
            newReward.rewardType = RewardType.Character;
            newReward.characterId = (CharactersType)Random.Range(1, 5);
        }
        else
            Tutorial.SetActive(false);

        // Both displays are hidden first, and the switch below turns on only the one that fits the
        // reward type.
        skeletonGraphic.gameObject.SetActive(false);
        rewardIcon.gameObject.SetActive(false);

        SetColor(newReward.rewardType);

        currentReward = newReward;

        switch (newReward.rewardType)
        {
            case RewardType.Character:
                UnlockCharacter((int)newReward.characterId);
                // Unlocking runs first, which also unlocks clothes 0, then the character's
                // skeleton data and material are loaded and Initialize(true) rebuilds the graphic
                // so the new asset and skin take effect.
                skeletonGraphic.initialSkinName = CharacterSelection.GetDefaultSkinName((int)newReward.characterId);
                skeletonGraphic.skeletonDataAsset = GameManager.instance.characterSkeletonDataAssets[(int)newReward.characterId].skeletonDataAsset;
                skeletonGraphic.material = GameManager.instance.characterSkeletonDataAssets[(int)newReward.characterId].material;
                skeletonGraphic.Initialize(true);
                skeletonGraphic.gameObject.SetActive(true);
                break;
            case RewardType.Clothes:
                UnlockClothes((int)newReward.characterId, newReward.clothesId);
                // The skin shown is the name of the won clothes item, looked up on the same
                // character.
                skeletonGraphic.initialSkinName = GameManager.instance.unlockedCharacters[(int)newReward.characterId].availableClothes[newReward.clothesId].clothesName;
                skeletonGraphic.skeletonDataAsset = GameManager.instance.characterSkeletonDataAssets[(int)newReward.characterId].skeletonDataAsset;
                skeletonGraphic.material = GameManager.instance.characterSkeletonDataAssets[(int)newReward.characterId].material;
                skeletonGraphic.Initialize(true);
                skeletonGraphic.gameObject.SetActive(true);
                GameManager.instance.SaveClothesStatus((int)newReward.characterId);
                break;
            case RewardType.Background:
                UnlockBackground(newReward.backgroundId);
                rewardIcon.sprite = newReward.rewardIcon;
                rewardIcon.gameObject.SetActive(true);
                GameManager.instance.SaveBackgroundStatus();
                break;
            case RewardType.PowerUp:
                UnlockPowerUp(newReward.powerUpId);
                rewardIcon.sprite = newReward.rewardIcon;
                rewardIcon.gameObject.SetActive(true);
                // Power-up counters are raised by UnlockPowerUp; this save and the user data
                // commit below persist the change.
                GameManager.instance.SaveAvailableRewards();
                break;
            default:
                break;
        }
        // Runs after every purchase whatever the reward type, so notifications added by the unlock
        // calls are stored and the new state is pushed to native storage.
        GameManager.instance.notificationsManager.SaveNotificationToJson();
        GameUserData.CommitAndSyncUserData();
    }

    /// <summary>
    /// Characters and clothes share CharacterColor; an unknown type leaves both gumball images
    /// white.
    /// </summary>
    private void SetColor(RewardType rewardType)
    {
        Color color = Color.white;
        switch (rewardType)
        {
            case RewardType.Character:
                color = CharacterColor;
                break;
            case RewardType.Clothes:
                color = CharacterColor;
                break;
            case RewardType.Background:
                color = BackgroundColor;
                break;
            case RewardType.PowerUp:
                color = PowerUpColor;
                break;
            default:
                break;
        }
        GumBallOneImage.color = color;
        GumBallTwoImage.color = color;
    }

    /// <summary>
    /// Candidates are indices into a copy of availableRewards, and every later lookup goes through
    /// those indices. Weighted pick example: candidates at 0.2 and 0.5 give a threshold of 0.7; a
    /// draw of 0.45 fails 0.45 &lt; 0.2, drops to 0.25, then 0.25 &lt; 0.5 returns the second.
    /// </summary>
    private Reward GetNewReward(float rewardTypeProbability, float subcategoryRewardProbability)
    {
        List<Reward> rewardList = new List<Reward>(GameManager.instance.availableRewards);
        // filter by type (power up, character, clothes)
        List<int> rewardIndicesInRightCategory = new List<int>();

        for (int i = 0; i < rewardList.Count; i++)
        {
            Reward reward = rewardList[i];
            if (RewardTypeProbabilityFilter(reward.rewardType, rewardTypeProbability))
            {
                if (RewardAvailableToBeUnlockedFilter(reward))
                {
                    if (reward.probability >= subcategoryRewardProbability)
                    {
                        if (!AlreadyReceivedReward(reward)) { rewardIndicesInRightCategory.Add(i); }
                    }
                }
            }
        }
        if (rewardIndicesInRightCategory.Count == 0)
        {
            //if no reward is found add a random power up
            rewardIndicesInRightCategory.Add(25 + RandomGenerator.Instance.Next(0, 3));
        }
        //calculate the best reward's probability
        List<Reward> availableRewards = new List<Reward>();
        float availableRewardProbabilityThreshold = 0f;
        for (int i = 0; i < rewardIndicesInRightCategory.Count; i++)
        {
            availableRewardProbabilityThreshold += rewardList[rewardIndicesInRightCategory[i]].probability;
            availableRewards.Add(rewardList[rewardIndicesInRightCategory[i]]);
        }
        availableRewards.OrderBy(x => x.probability);

        // get random float between 0 and the calculatedProbability
        float randomProbability = RandomGenerator.Instance.NextFloat(0, availableRewardProbabilityThreshold);
        for (int i = 0; i < availableRewards.Count; i++)
        {
            // Each candidate's probability is taken off randomProbability in turn, so each wins in
            // proportion to its probability; the uniform pick below only covers rounding.
            if (randomProbability < rewardList[rewardIndicesInRightCategory[i]].probability)
            {
                return rewardList[rewardIndicesInRightCategory[i]];
            }
            randomProbability -= rewardList[rewardIndicesInRightCategory[i]].probability;
        }
        return rewardList[rewardIndicesInRightCategory[RandomGenerator.Instance.Next(0, rewardIndicesInRightCategory.Count)]];
    }

    /// <summary>
    /// A type passes when the roll is at or below its threshold on GameManager. With a power-up
    /// threshold of 0.9 and a character threshold of 0.3, a roll of 0.5 admits power-ups only,
    /// while 0.2 admits both. A roll of 0 or less admits nothing, which sends the draw to the
    /// fallback.
    /// </summary>
    private bool RewardTypeProbabilityFilter(RewardType rewardType, float probability)
    {
        if (probability <= 0)       // meaning players loses
            return false;
        switch (rewardType)
        {
            case RewardType.PowerUp:
                if (probability <= GameManager.instance.powerUpRewardProbability) { return true; }
                break;
            case RewardType.Clothes:
                if (probability <= GameManager.instance.clothesRewardProbability) { return true; }
                break;
            case RewardType.Background:
                if (probability <= GameManager.instance.backgroundsRewardProbability) { return true; }
                break;
            case RewardType.Character:
                if (probability <= GameManager.instance.characterProbability) { return true; }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Power-ups are always available; clothes need their character unlocked; backgrounds must
    /// still be locked; a character needs the one before it, id minus 1, unlocked, so id 0 never
    /// passes and characters open in order.
    /// </summary>
    private bool RewardAvailableToBeUnlockedFilter(Reward reward)
    {
        switch (reward.rewardType)
        {
            case RewardType.PowerUp:
                return true;
            case RewardType.Clothes:
                if (GameManager.instance.unlockedCharacters[(int)reward.characterId].unlocked) { return true; }
                break;
            case RewardType.Background:
                if (!GameManager.instance.unlockedBackgrounds[reward.backgroundId].unlocked) { return true; }
                break;
            case RewardType.Character:
                if ((int)reward.characterId - 1 >= 0 && GameManager.instance.unlockedCharacters[(int)reward.characterId - 1].unlocked) { return true; }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Power-ups fall to the default and are never counted as received, so they can be drawn again
    /// and again.
    /// </summary>
    private bool AlreadyReceivedReward(Reward reward)
    {
        bool alreadyReceived = false;
        switch (reward.rewardType)
        {
            case RewardType.Background:
                alreadyReceived = GameManager.instance.unlockedBackgrounds[reward.backgroundId].unlocked;
                break;
            case RewardType.Character:
                alreadyReceived = GameManager.instance.unlockedCharacters[(int)reward.characterId].unlocked;
                break;
            case RewardType.Clothes:
                alreadyReceived = GameManager.instance.unlockedCharacters[(int)reward.characterId].availableClothes[reward.clothesId].unlocked;
                break;
            default:
                break;
        }
        return alreadyReceived;
    }

    /// <summary>
    /// Unlocking a character also unlocks its clothes 0, which adds a NewCloth notification, then
    /// saves the character list and that character's clothes.
    /// </summary>
    private void UnlockCharacter(int characterId)
    {
        GameManager.instance.unlockedCharacters[characterId].unlocked = true;
        //add default clothes for character
        UnlockClothes(characterId, 0);
        GameManager.instance.SaveUnlockedCharacters();
        GameManager.instance.SaveClothesStatus(characterId);
    }

    private void UnlockClothes(int characterId, int clothId)
    {
        // Returning early for an owned item keeps a duplicate NewCloth notification from being
        // added.
        if (GameManager.instance.unlockedCharacters[characterId].availableClothes[clothId].unlocked)
        {
            return;
        }

        GameManager.instance.unlockedCharacters[characterId].availableClothes[clothId].unlocked = true;

        GameManager.instance.notificationsManager.AddNewClothOnCharacterNotification(characterId, clothId);
    }

    private void UnlockBackground(int backgroundId)
    {
        GameManager.instance.unlockedBackgrounds[backgroundId].unlocked = true;
        GameManager.instance.notificationsManager.AddNewBackgroundNotification(backgroundId);
    }

    /// <summary>
    /// Ids 0, 1 and 2 raise the rocket, helmet and double-coins counters; any other id changes
    /// nothing.
    /// </summary>
    private void UnlockPowerUp(int powerUpId)
    {
        switch (powerUpId)
        {
            case 0:
                GameManager.instance.rocketPowerUpCount++; 
                break;
            case 1:
                GameManager.instance.helmetPowerUpCount++;
                break;
            case 2:
                GameManager.instance.doubleCoinsPowerUpCount++;
                break;
            default:
                break;
        }
    }
}

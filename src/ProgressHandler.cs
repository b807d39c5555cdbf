/*
 * Tracks lifetime experience stored in ZPlayerPrefs and the rewards unlocked at fixed XP
 * thresholds. On GameStartEvent it loads the stored XP into OldXP, writing 0 if none exists.
 * FindUnlocksEarned then adds XP from the match's total score, saves it, and returns every unlock
 * whose threshold lies above OldXP and at or below NewXP. The lookup helpers turn an XP value into
 * the current and next thresholds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProgressHandler : MonoBehaviour {
    public int NewXP;
    public int OldXP;
    public Dictionary<string, int> UnlocksEarned;

    private Dictionary<string, int> _unlocks;

    public ProgressHandler() {
        // Holds -1 until a GameStartEvent loads the saved value.
        OldXP = -1;
        UnlocksEarned = new Dictionary<string, int>();
        // Thresholds are added in ascending order. FindNextUnlock depends on this, since it takes
        // the first entry above the XP as enumerated.
        var upgradesList = new Dictionary<string, int>();
        upgradesList.Add("Dirks Pants", 20);
        upgradesList.Add("Dirks Shirt", 60);
        upgradesList.Add("Dragon Glass", 120);
        upgradesList.Add("Cloth Mat", 200);
        upgradesList.Add("Mystic Mirror", 300);
        upgradesList.Add("Large LCD TV", 420);
        upgradesList.Add("Fake Gas Fireplace", 560);
        upgradesList.Add("Buddha Statuette", 720);
        upgradesList.Add("Amplifier", 900);
        upgradesList.Add("Eletric Guitar", 1100);
        upgradesList.Add("Tom Toms", 1320);
        upgradesList.Add("Sexy Mistress", 1560);
        upgradesList.Add("Sound Surround Stereo", 1820);
        upgradesList.Add("Programming Knowledge", 2100);
        upgradesList.Add("Maths!", 2400);
        upgradesList.Add("Kleenex Box", 2720);
        upgradesList.Add("Mandolins", 3060);
        upgradesList.Add("Aquatic Hour", 3420);
        upgradesList.Add("Lunch Box", 3800);
        upgradesList.Add("Dish Soap", 4200);
        upgradesList.Add("Holt's Watch", 4620);
        upgradesList.Add("Lamp", 5060);
        upgradesList.Add("Granola", 5520);
        upgradesList.Add("A Brand New Car!", 6000);
        upgradesList.Add("An Oil Vase", 6500);
        upgradesList.Add("Wax Candles", 7020);
        upgradesList.Add("A Ladder", 7560);
        upgradesList.Add("Human Teeth", 8120);
        upgradesList.Add("Venus", 8700);
        upgradesList.Add("Sick Beats", 9300);
        upgradesList.Add("Dirks Diggler", 20020);
        upgradesList.Add("Pluto", 60000);
        upgradesList.Add("Mars", 120000);
        upgradesList.Add("Uranus", 180000);
        upgradesList.Add("Saturn", 250000);
        upgradesList.Add("Neptune", 500000);
        upgradesList.Add("The Sun", 1000000);
        _unlocks = upgradesList;

    }

    private void Awake() {
        // Runs in Awake so the prefs are set up before OnEnable adds the start listener that reads
        // them.
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");
    }

    private void OnEnable() {
        Events.instance.AddListener<GameStartEvent>(HandleOnGameStartEvent);
    }

    private void OnDisable() {
        Events.instance.RemoveListener<GameStartEvent>(HandleOnGameStartEvent);
    }

    public Dictionary<string, int> FindUnlocksEarned(List<ScoreData> scoreList) {
        _calculateAndSetXP(scoreList);

        UnlocksEarned = _findUnlocksEarned();
        return UnlocksEarned;
    }

    public int FindPreviousLevelXPRequired(int xp) {
        // Finds the highest threshold not above xp, so 250 gives 200. Below 20 nothing matches,
        // the default pair has a null key, and 1 is returned.
        var prevLvlExp = _unlocks.Where(pair => pair.Value <= xp)
            .OrderByDescending(pair => pair.Value)
            .FirstOrDefault();
        if (prevLvlExp.Key == null) {
            return 1;
        }
        return prevLvlExp.Value;
    }

    public KeyValuePair<string, int> FindNextUnlock(int xp) {
        var nextUnlock = _unlocks.Where(pair => pair.Value > xp).FirstOrDefault();
        // A default pair has Value 0, which means xp is at or past the last threshold.
        if (nextUnlock.Value == 0) {
            return new KeyValuePair<string, int>("All Acquired!", 987654321);
        }
        return nextUnlock;
    }

    private void _calculateAndSetXP(List<ScoreData> scoreList) {
        var totalScore = 0;
        for (var i = 0; i < scoreList.Count; i++) {
            totalScore += scoreList[i].Score;
        }

        var newXP = _calculateNewXP(totalScore);
        NewXP = newXP;
        _writeXpToPrefs(newXP);
    }

    private int _calculateNewXP(int totalScore) {
        var luck = Random.Range(0.95f, 1.05f);
        var baseXP = 100;
        // Score times 100 times a random factor of 0.95 to 1.05, rounded up, so a total of 3
        // yields 285 to 315. A negative total lowers XP.
        var earnedXP = Mathf.CeilToInt(totalScore * baseXP * luck);
        return OldXP + earnedXP;
    }

    private Dictionary<string, int> _findUnlocksEarned() {
        var newUnlocks = _unlocks.Where(v => v.Value > OldXP && v.Value <= NewXP)
            .ToDictionary(pair => pair.Key, pair => pair.Value);
        return newUnlocks;
    }

    private int _getOldXP() {
        if (ZPlayerPrefs.HasKey("XP")) {
            return ZPlayerPrefs.GetInt("XP");
        }
        var oldXP = 0;
        _writeXpToPrefs(oldXP);
        return oldXP;
    }

    private void _writeXpToPrefs(int xp) {
        ZPlayerPrefs.SetInt("XP", xp);
        ZPlayerPrefs.Save();
    }

    private void HandleOnGameStartEvent(GameStartEvent e) {
        OldXP = _getOldXP();
    }
}

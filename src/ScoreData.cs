/*
 * Per-player tally whose score is kills minus hazards, so it can go negative.
 */
using System;

[Serializable]
public class ScoreData {
    public int PlayerID;
    public int Kills;
    public int Hazards;

    public int Score {
        get { return Kills - Hazards; }
    }
}

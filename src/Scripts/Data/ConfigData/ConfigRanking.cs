using System;

[Serializable]
public class ConfigRanking
{
    public string group;
    public int solo;                     // max number of players in solo ranking
    public int guild;                    // max number of guild in guild ranking
    public int guildMemberMultiplier;    // max percentage of boost from total member number
    public int[] soloRankPos;            // numeric position of solo ranking medals (GOLD, SILVER, BRONZE)
    public int[] guildRankPos;           // numeric position of guild ranking medals (GOLD, SILVER, BRONZE)
    public int[] soloReqWave;            // required wave to accumulate more medals. {Gold, Silver, Bronze, Iron}
    public int[] guildReqScore;          // required score to accumulate more medals {Gold, Silver, Bronze, Iron}
    public int[] soloBaseReward;         // Upon completion of battle, players earn bonus ranking medals {Gold, Silver, Bronze, Iron}
    public int[] soloBonusReward;        // Certain number of medals earned will award bonus boxes (Gold, Silver, Bronze, Iron}
    public int[] guildBaseReward;        // Guild rewards to be given out when the ranking system closes
    public int[] guildBonusReward;       // The bonus reward if the guild manage to secure a decent amount of medals.

    // constructor
    public ConfigRanking()
    {
        // default setting value constructor
        group = "ranking";
        solo = 100;
        guild = 40;
        guildMemberMultiplier = 20;
        // Thresholds must be ascending, since the checks stop at the first match.
        soloRankPos = new int[] { 10, 30, 60 };
        guildRankPos = new int[] { 1, 10, 20 };
        soloReqWave = new int [] { 9, 7, 5, 3 };
        guildReqScore = new int[] { 100000, 70000, 40000, 10000 };
        soloBaseReward = new int[] { 300, 150, 100, 50 };
        soloBonusReward = new int[] { 9000, 5000, 3000, 1000 };
        guildBaseReward = new int[] { 150, 100, 70, 40 };
        guildBonusReward = new int[] { 150, 110, 80, 50 };
    }

    /// <summary>
    /// Converts the stored percentage to a fraction: 20 becomes 0.2.
    /// </summary>
    public float getGuildMemberMultiplier()
    {
        return guildMemberMultiplier * 0.01f;
    }

    public static ConfigRanking GetData()
    {
        ConfigRanking result = new ConfigRanking();
        return result;
    }

    // static function
    // ###################################################################################
    public static string getRankNameFromPosition(int mode, int position)
    {
        ConfigRanking result = GetData();

        if(mode == 0)   //solo ranking
        {
            if (position < result.soloRankPos[0]) { return "GOLD"; }
            if (position < result.soloRankPos[1]) { return "SILVER"; }
            if (position < result.soloRankPos[2]) { return "BRONZE"; }
            return "IRON";
        }
        else            //guild ranking
        {
            // With guildRankPos {1,10,20}, only position 0 is GOLD; position 1 already counts as
            // SILVER.
            if (position < result.guildRankPos[0]) { return "GOLD"; }
            if (position < result.guildRankPos[1]) { return "SILVER"; }
            if (position < result.guildRankPos[2]) { return "BRONZE"; }
            return "IRON";
        }
    }
}

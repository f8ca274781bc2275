using System;

/// <summary>
/// Battle tuning values; every field is set in the constructor and GetData adds nothing.
/// </summary>
[Serializable]
public class ConfigBattle
{
    public string group;
    public float ExpConstant;
    public float ExpMultiplier;                         // the value to multiply with to generate initial Exp
    public int costStamina;                             // the amount of stamina required to enter battle
    public float BeruConstant;                          // the constant beru rate
    public float BeruWavePercentage;                    // the percentage amount of beru gained / wave
    public float BeruWaveTimeDigit;                     // the digit to remove from the time ( 120 = 12 )
    public float BeruWaveScoreDivider;                  // score multiplier (score = time*(1.05^wave) )
    public float GlobalExpMultiplier;                   // a constant multiplier to increase the exp gained in a battle
    public float GlobalBeruMultiplier;                  // a constant multiplier to increase the beru gained in a battle
    public int continueCost;						    // the amount of tokens required to continue battle
        
    // constructor
    public ConfigBattle()
    {
        group = "battle";                               // severs to identify which config are we looking at
        ExpConstant = 10f;                              // base exp gained in every battle regardless of performance
        ExpMultiplier = 0.5f;                           // the multiplier used of the Exp calculation before adding it to exp constant
        costStamina = 1;                                // base amount of stamina to spend before entering a battle
        BeruConstant = 1000f;                           // base constant of beru and the actual value's co-efficient
        BeruWavePercentage = 2f;                        // the WavePercentage will be calculated with 1+WavePercentage/100, therefore in total it's a 2% multiplication
        BeruWaveTimeDigit = 10f;                        // removed the decimal places with this.
        // Worked example of the formula: a trimmed time of 12 gives 12 / 5 + 1 = 3.4.
        BeruWaveScoreDivider = 5f;                      // BeruMaxTime(whole number trimmed) / BeruWaveScoreDivider + 1
        GlobalExpMultiplier = 1f;                       // a constant multiplier to increase the exp 
        GlobalBeruMultiplier = 1f;                      // a constant multiplier to increase in beru 
        continueCost = 3;								// the cost to continue every time a battle ends
    }

    /// <summary>
    /// Returns a new instance per call, so editing a field on the result does not affect later
    /// calls.
    /// </summary>
    public static ConfigBattle GetData()
    {
        ConfigBattle result = new ConfigBattle();
            
        return result;
    }
}

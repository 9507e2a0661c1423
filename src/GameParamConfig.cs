using UnityEngine;

/// <summary>
/// Tunable game numbers loaded as one config asset: starting gems, gem costs, box reward amounts,
/// durations, probabilities and timed props.
/// </summary>
public class GameParamConfig : ScriptableObject
{
    public int initGem;
    public int speedUpGemCost;
    public int openBoxCostGemCount;
    public int boxItemRewardGemCount;
    public int boxItemBottleCount;
    public int boxItemTime;
    public int boxItemDay;
    /// <summary>
    /// GetView shows and applies incomeMultiple + 1 as the coin multiplier, so a value of 1 doubles
    /// income.
    /// </summary>
    public int incomeMultiple;
    public int boxItemSpeedUpTime;
    public int boxItemIncomeMultipleTime;

    public float speedUpKeepTime;
    public float newCarCloseBtnDelayTime;

    public float boxItemSpeedUpTimeProbability;
    public float boxItemIncomeMultipleProbability;
    public float boxItemBoxCountProbability;
    public float boxItemTimeProbability;
    public float boxItemRewardGemProbability;
    public float boxItemDayProbability;

    public TimeProp[] timeProps;
}

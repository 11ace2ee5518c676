/// <summary>
/// Monster set phases come in groups of MAX_STAGE_CNT: the story stages use the first group, and
/// the infinite stage's NORMAL, HARD and HELL tiers use one group each.
/// </summary>
public class StageCalc
{
	public const int kStagePerAppearanceGroup = Const.MAX_STAGE_CNT;
}

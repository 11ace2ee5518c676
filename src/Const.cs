/// <summary>
/// Stage counts: stages 1 to 50 are the story, and 51 is the infinite stage.
/// </summary>
public class Const
{
	public const int MAX_STAGE_CNT = Balancing.kFinalStageNo;

	public const int INFINITY_STAGE_NO = Balancing.kInfiniteStageNo;
}

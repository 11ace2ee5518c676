/// <summary>
/// Integer depth layers passed when acquiring pooled sprite objects, as AutoAcqItem does with
/// _loot; _mapTile and _box share the value 1.
/// </summary>
public class GameObjDepth
{
	public const int _mapJump = 0;

	public const int _mapTile = 1;

	public const int _box = 1;

	public const int _loot = 2;

	public const int _mapObj = 3;

	public const int _monster = 10;

	public const int _hero = 15;

	public const int _heroFlyer = 20;

	public const int _monsterFlyer = 21;

	public const int _projectile = 30;

	public const int _fx = 31;

	public const int _hpBar = 100;

	public const int _damageText = 800;

	public GameObjDepth()
	{
	}
}

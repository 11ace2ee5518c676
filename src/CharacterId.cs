/// <summary>
/// String constants naming heroes, drones and monster kinds. Each value equals its field name, and
/// because they are const they can be used as switch case labels.
/// </summary>
public class CharacterId {
    public const string Hero2 = "Hero2";
    public const string Hero4 = "Hero4";

    public const string Drone1 = "Drone1";
    public const string Drone2 = "Drone2";

    public const string Slime = "Slime";
    public const string Orc = "Orc";
    public const string Rabbit = "Rabbit";
    public const string Cow = "Cow";
    public const string CowBarrel = "CowBarrel";
    public const string Hunter = "Hunter";
    public const string Rose = "Rose";
    public const string Dino = "Dino";
    public const string Zbird = "Zbird";
    public const string Sword = "Sword";
    public const string Oldm = "Oldm";
    public const string Bee = "Bee";
    public const string Bird = "Bird";
}

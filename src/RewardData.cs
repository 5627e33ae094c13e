/// <summary>
/// One end-of-run reward; RewardType says which of the other fields it carries.
/// </summary>
public class RewardData
{
    public RewardType RewardType;
    public Zone Zone;
    public Quest Quest;
    public FBUser[] OvertakenPlayers;
    public VillageBuildingV2 Building;
    public SkillV2 Skill;
    public WeaponV2 Weapon;
}

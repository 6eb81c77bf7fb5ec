/// <summary>
/// 成就类型; the numbers are the "type" column of data/achievement.json.
/// </summary>
public enum AchievementType
{
    inputBox = 1,
    zooLevel = 2,
    buyCount = 3,
    openBoxCoun = 4,
    fuseAnimalCount = 5,
    animalLevel = 6
}

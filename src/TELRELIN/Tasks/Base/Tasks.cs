/*
 * Declares a parameterless callback delegate and the task categories. Each category has an
 * explicit value from 0 to 15, so adding or reordering members does not shift existing numbers.
 */
namespace TELRELIN.Tasks.Base
{
    public delegate void Indelegate();

    public enum TaskType
    {
        Broadcast = 0,
        BackgroundTask = 1,
        CharacterTask = 2,
        NetworkTask = 3,
        FieldTask = 4,
        BattleTask = 5,
        PlayerTask = 6,
        FadeTask = 7,
        SyntheticTask = 8,
        DummyFieldTask = 9,
        EffectTask = 10,
        DummyTitleTask = 11,
        ATBBattleTask = 12,
        TitleTask = 13,
        MainTask = 14,
        ExampleTask = 15
    }

}

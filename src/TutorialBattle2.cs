/// <summary>
/// Sets up the second tutorial battle: it applies peculiarity record 201 at creation, then
/// recalculates each battler's attributes and raises its HP by int.MaxValue.
/// </summary>
public class TutorialBattle2 : BattleAI
{
    public TutorialBattle2(TELRELIN.GameData._POINTDATA_ pointdata, TELRELIN.Network.Protocols.GameClient.GameServer.M2C_CreateBattle protocol)
        : base (pointdata, protocol)
    {
        CreatePeculiarity(
           TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._PECULIARITYDATA_>.GetData(201),
            1);

        foreach (var battler in m_Battlers)
        {
            if (battler == null) continue;

            battler.CalcAttr();
            battler.AddHP(int.MaxValue);
        }
    }
}

/*
 * Friend row whose NGUI button behaviours can be switched on or off together; SetCheckable skips
 * any of the four that is left unassigned.
 */
using UnityEngine;
using TELRELIN.GameData;

public class CheckFriend : FriendSet
{
	public UISprite	m_Check;
    public UIButtonScale m_Scale;
	public UIButtonOffset m_Offset;
	public UIButtonSound m_Sound;
	public UIButtonMessage m_Message;
    public void SetCheckable(bool checkable)
    {
        if (m_Scale != null) { m_Scale.enabled = checkable; }
        if (m_Offset != null) { m_Offset.enabled = checkable; }
        if (m_Sound != null) { m_Sound.enabled = checkable; }
        if (m_Message != null) { m_Message.enabled = checkable; }
    }
}

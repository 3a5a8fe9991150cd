/*
 * Top-level UI state: either the battle screen or a conversation.
 */
namespace thrts3.Model.UI
{
	enum UIState
	{
		Battle,
		Conversation
	}
}

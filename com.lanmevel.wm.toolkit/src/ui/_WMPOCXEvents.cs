/*
 * Holds the event data types for the player's events. Only the play-state type carries a value,
 * the new state as an int; every other type is empty. Player builds one play-state object for each
 * state change it passes on.
 */
namespace com.lanmevel.wm.toolkit.ui
{
	/// <summary>
	/// Event data of PlayStateChange: the WMPPlayState value the player moved to.
	/// </summary>
	public class _WMPOCXEvents_PlayStateChangeEvent
	{
		/// <summary>
		/// Raw WMPPlayState number; compare it with (int)WMPLib.WMPPlayState values, as Player does
		/// when it runs its end-of-clip timer only for Playing or ScanForward.
		/// </summary>
		public int newState;

		public _WMPOCXEvents_PlayStateChangeEvent(int newState)
		{
			this.newState = newState;
		}
	}

	/// <summary>
	/// These types hold no data, so a handler of their delegates learns only the sender.
	/// </summary>
	public class _WMPOCXEvents_AudioLanguageChangeEvent
	{
	}

	public class _WMPOCXEvents_BufferingEvent
	{
	}

	public class _WMPOCXEvents_CdromMediaChangeEvent
	{
	}

	public class _WMPOCXEvents_ClickEvent
	{
	}

	public class _WMPOCXEvents_CreatePartnershipCompleteEvent
	{
	}

	public class _WMPOCXEvents_CurrentItemChangeEvent
	{
	}

	public class _WMPOCXEvents_CurrentMediaItemAvailableEvent
	{
	}

	public class _WMPOCXEvents_CurrentPlaylistChangeEvent
	{
	}

	public class _WMPOCXEvents_CurrentPlaylistItemAvailableEvent
	{
	}

	public class _WMPOCXEvents_DeviceConnectEvent
	{
	}

	public class _WMPOCXEvents_DeviceDisconnectEvent
	{
	}

	public class _WMPOCXEvents_DeviceStatusChangeEvent
	{
	}

	public class _WMPOCXEvents_DeviceSyncErrorEvent
	{
	}

	public class _WMPOCXEvents_DeviceSyncStateChangeEvent
	{
	}

	public class _WMPOCXEvents_DisconnectEvent
	{
	}

	public class _WMPOCXEvents_DomainChangeEvent
	{
	}

	public class _WMPOCXEvents_DoubleClickEvent
	{
	}

	public class _WMPOCXEvents_DurationUnitChangeEvent
	{
	}

	public class _WMPOCXEvents_EndOfStreamEvent
	{
	}

	public class _WMPOCXEvents_KeyDownEvent
	{
	}

	public class _WMPOCXEvents_KeyPressEvent
	{
	}

	public class _WMPOCXEvents_KeyUpEvent
	{
	}

	public class _WMPOCXEvents_MarkerHitEvent
	{
	}

	public class _WMPOCXEvents_MediaChangeEvent
	{
	}

	public class _WMPOCXEvents_MediaCollectionAttributeStringAddedEvent
	{
	}

	public class _WMPOCXEvents_MediaCollectionAttributeStringChangedEvent
	{
	}

	public class _WMPOCXEvents_MediaCollectionAttributeStringRemovedEvent
	{
	}

	/// <summary>
	/// A media that can't be opened reaches Player as a play-state change to wmppsLast, not through
	/// this type, and carries no error details.
	/// </summary>
	public class _WMPOCXEvents_MediaErrorEvent
	{
	}

	public class _WMPOCXEvents_ModeChangeEvent
	{
	}

	public class _WMPOCXEvents_MouseDownEvent
	{
	}

	public class _WMPOCXEvents_MouseMoveEvent
	{
	}

	public class _WMPOCXEvents_MouseUpEvent
	{
	}

	public class _WMPOCXEvents_OpenPlaylistSwitchEvent
	{
	}

	public class _WMPOCXEvents_OpenStateChangeEvent
	{
	}

	public class _WMPOCXEvents_PlaylistChangeEvent
	{
	}

	public class _WMPOCXEvents_PlaylistCollectionPlaylistAddedEvent
	{
	}

	public class _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEvent
	{
	}

	public class _WMPOCXEvents_PlaylistCollectionPlaylistSetAsDeletedEvent
	{
	}

	public class _WMPOCXEvents_PositionChangeEvent
	{
	}

	public class _WMPOCXEvents_ScriptCommandEvent
	{
	}

	public class _WMPOCXEvents_WarningEvent
	{
	}
}

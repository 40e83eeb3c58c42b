using System;

namespace WindowsInterop
{
	[Flags]
	public enum WindowStyles
	{
		WS_MAXIMIZEBOX = 0x10000,
		WS_MINIMIZEBOX = 0x20000,
		WS_THICKFRAME = 0x40000,
		WS_SYSMENU = 0x80000,
		WS_DLGFRAME = 0x400000,
		WS_CAPTION = 0xc00000,
		WS_CLIPCHILDREN = 0x2000000,
		WS_CLIPSIBLINGS = 0x4000000,
		WS_DISABLED = 0x8000000,
		WS_CHILD = 0x40000000,
	}

	public enum WindowMessages
	{
		/// <summary>
		/// WM_CLOSE. WM_CLOSE is sent as a signal that a window or an application should terminate.
		/// </summary>
		WM_CLOSE = 0x0010,

		/// <summary>
		/// The window is about to be hidden or shown.
		/// </summary>
		WM_SHOWWINDOW = 0x018,

		/// <summary>
		/// The WM_MOUSEACTIVATE message is sent when the cursor is in an inactive window
		/// and the user presses a mouse button. The parent window receives this message
		/// only if the child window passes it to the DefWindowProc function.
		/// </summary>
		WM_MOUSEACTIVATE = 0x0021,



		/// <summary>
		/// An application sends the WM_COPYDATA message to pass data to another application.
		/// </summary>
		WM_COPYDATA = 0x004A,

		/// <summary>
		/// The WM_DISPLAYCHANGE message is sent to all windows when the display resolution has changed..
		/// </summary>
		WM_DISPLAYCHANGE = 0x007E,


		/// <summary>
		/// An application sends the WM_SETTINGCHANGE message to all top-level windows to
		/// indicate that a system-wide parameter has been changed. An application also sends this message to all top-level windows after making changes to the registry
		/// </summary>
		WM_SETTINGCHANGE = 0x001A,

		WM_WINDOWPOSCHANGING = 0x0046,

		WM_KEYDOWN = 0x0100,

		WM_KEYUP = 0x0101,

		WM_LBUTTONDOWN = 0x0201,

		WM_LBUTTONUP = 0x0202,

		WM_RBUTTONDOWN = 0x0204,

		WM_RBUTTONUP = 0x0205,

		WM_MOUSE = 0x0007,

		/// <summary>
		/// Sent when the user selects a command item from a menu, when a control 
		///sends a notification message to its parent window.
		/// </summary>
		WM_COMMAND = 0x0111,

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/dd373606(VS.85).aspx
		/// </summary>
		WM_GESTURENOTIFY = 0x011A,

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/dd374999(v=vs.85).aspx
		/// </summary>
		WM_TABLET_DEFBASE = 0x02C0,

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/dd404021(v=vs.85).aspx
		/// </summary>
		WM_TABLET_FLICK = (WM_TABLET_DEFBASE + 11)
	}

	public enum SendMessageTimeoutFlags : uint
	{
		SMTO_NORMAL = 0,
		SMTO_BLOCK = 0x1,
		SMTO_ABORTIFHUNG = 0x2,
		SMTO_NOTIMEOUTIFNOTHUNG = 0x8,
	}



	[Flags]
	public enum SPIF : uint
	{
		None = 0x00,
		/// <summary>Writes the new system-wide parameter setting to the user profile.</summary>
		SPIF_UPDATEINIFILE = 0x01,
		/// <summary>Broadcasts the WM_SETTINGCHANGE message after updating the user profile.</summary>
		SPIF_SENDCHANGE = 0x02,
		/// <summary>Same as SPIF_SENDCHANGE.</summary>
		SPIF_SENDWININICHANGE = 0x02
	}

	[Flags]
	public enum SwpFlags : uint
	{
		AsynchWindowPosition = 0x4000,
		DeferErase = 0x2000,
		DrawFrame = 0x0020,
		FrameChanged = 0x0020,
		HideWindow = 0x0080,
		NoActivate = 0x0010,
		NoCopyBits = 0x0100,
		NoMove = 0x0002,
		NoOwnerZOrder = 0x0200,
		NoRedraw = 0x0008,
		NoReposition = 0x0200,
		NoSendChanging = 0x0400,
		NoSize = 0x0001,
		NoZOrder = 0x0004,
		ShowWindow = 0x0040,
	}
}

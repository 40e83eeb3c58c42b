/*
 * Carries a board ID and a tool string for tool-change events. Both are fixed at construction, and
 * Dispose has nothing to release.
 */
using System;
using System.Runtime.InteropServices;

namespace SMARTBoardTouchInjector.Managed;

public class ToolChangeEventArgs : EventArgs, IDisposable
{
  private readonly int m_iBoardID;
  private readonly string m_tool;

  public ToolChangeEventArgs(int iBoardID, string tool)
  {
    this.m_iBoardID = iBoardID;
    this.m_tool = tool;
  }

  public int GetBoardID()
  {
    return this.m_iBoardID;
  }

  /// <summary>
  /// Returns the string exactly as given; RaiseToolChangeEvent passes XML text here.
  /// </summary>
  public string GetTool()
  {
    return this.m_tool;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
  }

  public void Dispose()
  {
    this.Dispose(true);
    System.GC.SuppressFinalize(this);
  }
}

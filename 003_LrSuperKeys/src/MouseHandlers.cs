/*
 * Declares the handler signatures for mouse events: the wheel handler gets the pointer's CGPoint
 * and a Wheel_Direction, and the move and button handlers get only the CGPoint.
 */
using CoreGraphics;

namespace LrSuperKeys
{
    /// <summary>
    /// The mouse hook's events; each receives where the pointer was.
    /// </summary>
    public delegate void Mouse_WheelHandler(CGPoint ptLocat, Wheel_Direction direction);
    public delegate void Mouse_Middle_UpHandler(CGPoint ptLocat);
    public delegate void Mouse_Move_Handler(CGPoint ptLocat);
    public delegate void Mouse_Left_DownEventHandler(CGPoint ptLocat);
    public delegate void Mouse_Left_UpEventHandler(CGPoint ptLocat);
    public delegate void Mouse_Left_DoubleClickEventHandler(CGPoint ptLocat);
    /// <summary>
    /// The back and forward buttons get only a Down handler type, while the left button also has Up
    /// and DoubleClick types.
    /// </summary>
    public delegate void Mouse_Back_DownEventHandler(CGPoint ptLocat);
    public delegate void Mouse_Forward_DownEventHandler(CGPoint ptLocat);
}

/*
 * Holds one settable string Password, null until assigned, with no validation.
 */
using System;

public class ApplRoomPassword
{
    public String Password { get; set; }
}

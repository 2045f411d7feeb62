/*
 * Declares a device record holding one KIND integer and an exception that carries a message.
 */
using System;

public class FLATFORM_DEVICE
{
    public FLATFORM_DEVICE ()
    {
    }

    public int KIND { get; set; }
}


public class SqliteException : Exception
{
    public SqliteException(string message) : base(message)
    {

    }
}

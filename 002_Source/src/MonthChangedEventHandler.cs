/*
 * Declares a handler signature that takes a sender and plain event arguments.
 */
using System;

public delegate void MonthChangedEventHandler(object sender, EventArgs e);

/*
 * Declares a callback type that takes a single native event handle.
 */
using System;

public delegate void F_LCEVENT(IntPtr hEvent);

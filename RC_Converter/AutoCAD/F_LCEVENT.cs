/*
 * Declares a callback type that takes a native event handle as an IntPtr.
 */
using System;

public delegate void F_LCEVENT(IntPtr hEvent);

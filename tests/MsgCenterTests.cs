/*
 * Checks MsgCenter's handler table directly. It covers how call arguments are packed for
 * Action<object> handlers, duplicate registration, removal by delegate equality, the errors raised
 * for unknown names and by handlers, and registration from inside a running call.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MsgCenterTests
{
    [Fact]
    public void ArgumentsReachHandlersAsNullSingleOrArray()
    {
        // No argument and an explicit null both reach the handler as null. A single argument
        // arrives unwrapped, and several arrive as one object[].
        var got = new List<object>();
        Action<object> h = o => got.Add(o);
        MsgCenter.RegisterMsg(this, "T_Args", h);
        MsgCenter.Call(this, "T_Args");
        MsgCenter.Call(this, "T_Args", null);
        MsgCenter.Call(this, "T_Args", 5L);
        MsgCenter.Call(this, "T_Args", 5L, 2.5f);
        MsgCenter.UnRegisterMsg(this, "T_Args", h);
        Assert.Null(got[0]);
        Assert.Null(got[1]);
        Assert.Equal(5L, got[2]);
        Assert.Equal(new object[] { 5L, 2.5f }, (object[])got[3]);
    }

    [Fact]
    public void DuplicatesAreKeptOnceAndRemovalIsByEqualDelegate()
    {
        int count = 0;
        void Handler(object o) => count++;
        // Handler and a new Action wrapping it are equal delegates, so the second registration is
        // ignored, while the lambda is a separate handler. One call adds 1 + 10 = 11. Removing an
        // equal new delegate leaves only the lambda, so the next call reaches 21.
        MsgCenter.RegisterMsg(this, "T_Dup", Handler);
        MsgCenter.RegisterMsg(this, "T_Dup", new Action<object>(Handler));
        MsgCenter.RegisterMsg(this, "T_Dup", o => count += 10);
        MsgCenter.Call(this, "T_Dup", 1);
        Assert.Equal(11, count);
        MsgCenter.UnRegisterMsg(this, "T_Dup", new Action<object>(Handler));
        MsgCenter.Call(this, "T_Dup", 1);
        Assert.Equal(21, count);
    }

    [Fact]
    public void UnknownNameThrowsAndHandlerErrorsReachTheCaller()
    {
        // Calling a name that was never registered throws KeyNotFoundException, and an exception
        // thrown by a handler propagates to the caller.
        Assert.Throws<KeyNotFoundException>(() => MsgCenter.Call(this, "T_Nobody"));
        Action<object> bad = o => throw new InvalidOperationException("x");
        MsgCenter.RegisterMsg(this, "T_Bad", bad);
        Assert.Throws<InvalidOperationException>(() => MsgCenter.Call(this, "T_Bad"));
        MsgCenter.UnRegisterMsg(this, "T_Bad", bad);
    }

    [Fact]
    public void HandlersMayRegisterDuringACall()
    {
        int late = 0;
        Action<object> first = null;
        // first registers another handler whenever it runs. The first call does not run that new
        // handler, so a call uses the list as it was when the call began; the second call runs it
        // exactly once.
        first = o => MsgCenter.RegisterMsg(this, "T_Snap", x => late++);
        MsgCenter.RegisterMsg(this, "T_Snap", first);
        MsgCenter.Call(this, "T_Snap");
        Assert.Equal(0, late);
        MsgCenter.Call(this, "T_Snap");
        Assert.Equal(1, late);
    }
}

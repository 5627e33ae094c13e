// Stand-in for the Facebook SDK (FB): a sign-in service, not rebuilt. It signs in a local player only
// when the game asks to log in.
using System;
using System.Collections.Generic;

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
}

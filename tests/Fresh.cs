using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// On a phone every start of the game is a new process. Each test body runs in its own copy of
/// the game's assemblies, so the game's static state starts fresh as it does on a phone, with its
/// own data folder for the save and the cloud save, on a phone set to English.
/// </summary>
public static class Fresh
{
    /// <summary>
    /// Called first in a test: outside a fresh copy it runs the same test in one and returns true
    /// (the caller returns); inside the copy it returns false and the body runs.
    /// </summary>
    public static bool Run(object test, [CallerMemberName] string method = null)
    {
        if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
            return false;

        string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        try
        {
            RunIsolated(test.GetType().FullName, method);
        }
        finally
        {
            Directory.Delete(dataDir, true);
        }
        return true;
    }

    /// <summary>
    /// Starts the game as the runner does and runs its first second of frames.
    /// </summary>
    public static Host StartGame()
    {
        var host = new Host();
        host.Start();
        host.Wait(1f);
        return host;
    }

    /// <summary>
    /// The game counts its own failed asserts and caught exceptions; a clean path leaves both 0.
    /// </summary>
    public static void AssertNoErrors()
    {
        Assert.Equal(0, MainFrame._assertFailedCnt);
        Assert.Equal(0, MainFrame._exceptionCnt);
    }

    /// <summary>
    /// The player's record as if the stages up to the given one had been cleared, through
    /// UserData's own method.
    /// </summary>
    public static void ClearStagesBelow(int tryingStageNo)
    {
        int trying, phase;
        MainFrame._userData.GetTryingStageData(out trying, out phase);
        for (int stageNo = trying; stageNo < tryingStageNo; stageNo++)
            MainFrame._userData.SetNewClearStageNo(stageNo);
    }

    /// <summary>
    /// Runs a static method of the test class in another fresh copy: the next start of the game,
    /// with the same data folder.
    /// </summary>
    public static void Restart(Type testType, string method)
    {
        RunIsolated(testType.FullName, method);
    }

    static void RunIsolated(string typeName, string method)
    {
        var context = new CopyContext();
        Assembly tests = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
        Type type = tests.GetType(typeName);
        MethodInfo body = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            body.Invoke(body.IsStatic ? null : Activator.CreateInstance(type), null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    class CopyContext : AssemblyLoadContext
    {
        public CopyContext() : base(isCollectible: true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Run
{
    // A new start of the game: the game, the host and the stand-ins loaded anew, so that their statics begin as at launch.
    class NewStart : AssemblyLoadContext
    {
        public NewStart() : base(nameof(NewStart))
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            return name.Name is "Stubs" or "Game" or "Host" or "Tests" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    // Runs the calling test in a new start, with its preferences in a new file, and answers true; inside that start it answers false.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Elsewhere(params object[] args)
    {
        if (AssemblyLoadContext.GetLoadContext(typeof(Run).Assembly).Name == nameof(NewStart))
        {
            return false;
        }
        MethodBase test = new StackFrame(1).GetMethod();
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());
        Type type = new NewStart().LoadFromAssemblyName(typeof(Run).Assembly.GetName()).GetType(test.DeclaringType.FullName);
        try
        {
            type.GetMethod(test.Name).Invoke(Activator.CreateInstance(type), args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Throw(e.InnerException);
        }
        return true;
    }

    public static void Start(string scene)
    {
        Host.Build(scene);
        MonoBehaviour.RunFrame(0.1f);
    }

    public static void Frames(float seconds)
    {
        for (float time = 0f; time < seconds; time += 0.1f)
        {
            MonoBehaviour.RunFrame(0.1f);
        }
    }

    // What the player sees while action runs.
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}

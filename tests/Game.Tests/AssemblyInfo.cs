using System.Reflection;
using Xunit;
using Xunit.Sdk;

// The engine and Photon stand-ins keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// Every test fails on a script exception the engine logged
[assembly: NoScriptExceptions]

public class NoScriptExceptions : BeforeAfterTestAttribute
{
    public override void After(MethodInfo methodUnderTest) { Arena.NoExceptions(); }
}

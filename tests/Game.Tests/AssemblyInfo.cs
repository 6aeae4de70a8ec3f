using Xunit;

// The engine and Photon stand-ins keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

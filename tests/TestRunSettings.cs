using Xunit;

// The tests share IocFactory's static state (TestAssemblyPath and the cached containers, whose
// first build is not guarded across modules), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

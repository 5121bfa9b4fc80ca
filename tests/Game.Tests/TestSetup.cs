using Xunit;

// The tests share one server stand-in and one persistentDataPath: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

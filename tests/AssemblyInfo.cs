using Xunit;

// The engine stand-in keeps one world (objects, time, level): tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

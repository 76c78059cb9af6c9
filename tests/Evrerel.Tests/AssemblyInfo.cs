using Xunit;

// The tests share one engine stand-in: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

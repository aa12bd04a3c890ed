// Tests share one engine (static state), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The engine's data folder is one per machine: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

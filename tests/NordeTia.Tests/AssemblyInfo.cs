// The engine stand-in is static: tests share it and run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The tests share the program's resource database (SIResourceManager.Context, one per process),
// which is not made for use from several threads at once: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

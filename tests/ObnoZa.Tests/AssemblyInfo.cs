// One device stand-in serves every test, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

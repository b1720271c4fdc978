using Xunit;

// The connectors, their stand-ins and the dialogs share process state (console input, the
// registry, static sessions), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// The app, its dispatcher and the plug-in stand-in are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

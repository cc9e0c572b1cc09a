/*
 * Groups test classes tagged Engine into one collection that never runs in parallel.
 */
using Xunit;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

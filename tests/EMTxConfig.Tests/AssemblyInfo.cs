using Xunit;

// The libraries keep their state in statics (GlobalConfig, ModbusApi), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

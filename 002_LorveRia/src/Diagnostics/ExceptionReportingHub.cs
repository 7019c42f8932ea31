namespace LorveRia.Diagnostics
{
    /// <summary>
    /// Where shared code finds the exception reporter the host plugged in (SentryBootstrap.Init
    /// registers one); null while none is.
    /// </summary>
    public static class ExceptionReportingHub
    {
        public static IExceptionReporter Reporter { get; set; }
    }
}

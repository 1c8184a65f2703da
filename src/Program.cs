namespace Demographics
{
    internal class Program
    {
        /// <summary>
        /// Writes the report to the path in args[0] and exits with the result of Execute.
        /// </summary>
        private static int Main(string[] args)
        {
            return DemographicsCollector.Execute(args[0]);
        }
    }
}

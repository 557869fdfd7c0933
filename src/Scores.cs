namespace SpotTheDifference
{
    //class that gets serialized in isolated storage containing name and scores
    public class Scores
    {
        /// <summary>
        /// Both values are kept as strings in the saved list; HighScore parses Score to order the
        /// list.
        /// </summary>
        public string Name { get; set; }
        public string Score { get; set; }
    }
}

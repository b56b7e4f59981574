namespace NetworkModel
{
    /// <summary>
    /// A team entry that the team ranking panel can rank; the team id picks its frame and colour.
    /// </summary>
    public interface IJackTeamRanking
    {
        long teamId { get; }
    }
}

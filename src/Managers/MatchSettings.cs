/*
 * A plain holder for a match's half length, difficulty and match type, with a ToString that puts
 * each value on its own line.
 */
using Others;
using Enums = Others.Enums;

namespace Managers
{
    public class MatchSettings
    {
        public int halfLength;
        public Enums.Difficulty difficulty;
        public Enums.MatchType matchType;

        public MatchSettings()
        {

        }
        public override string ToString()
        {
            return "Match Difficulty: " + this.difficulty
                + "\nHalf Length: " + this.halfLength
                + "\nMatch Match Type: " + this.matchType;
        }
    }
}

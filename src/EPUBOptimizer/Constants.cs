/*
 * Holds the markup of an empty span with a one-em left margin, used as an indentation spacer and
 * matched by Korrektur.
 */
namespace EPUBOptimizer
{
    static class Constants
    {
        public const string NBSPString = @"<span style=""margin-left:1em;""></span>";
    }
}

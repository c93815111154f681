/*
 * View states: Chat, Strench and Grid, plus two no-data analysis states.
 */
namespace GoogleDataRecovery.Models
{
    public enum ShowUIViewState
    {
        Chat,
        Strench,
        Grid,
        AnalysisingNoData,
        AnalysiedNoData
    }
}

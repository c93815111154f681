namespace DeleteDataRecover.ViewModels
{
    public partial class ScanDataViewModel
    {

    }
}

/*
 * Password check results with explicit codes: Undefine is -2, NetError is -1, scattered values run
 * from 7 to 408, and a 101 to 112 error run is declared last, so declaration order differs from
 * numeric order.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum CheckPasswrodResult
    {
        Undefine = -2,
        NetError = -1,
        DecryptKeyError = 7,
        OrderNotExist = 9,
        ORDER_LIMIT = 10,
        SUCCESS = 200,
        BACKUPPWDError = 401,
        WAIT_TIME = 408,
        LOADError = 101,
        PROTOCOL_INITError = 102,
        CONNECTError = 103,
        HANDSHACKError = 104,
        SEDNCONFIGError = 105,
        INITLOGINError = 106,
        OPAQUEL1Error = 107,
        OPAQUEl2Error = 108,
        OPAQUEL3Error = 109,
        ENDLOGINError = 110,
        RECVError = 111,
        GETKEYError = 112,
    }
}

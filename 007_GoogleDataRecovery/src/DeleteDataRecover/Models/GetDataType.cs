namespace DeleteDataRecover.Models
{
    /// <summary>
    /// The authorisation requests sent with GetDeviceDataApp (the same values as
    /// DeviceNetServerRequestDataType).
    /// </summary>
    public enum GetDataType
    {
        AUTHORIZATION_STATUS = DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_AUTHORIZATION_STATUS,
        AUTHORIZATION = DeviceNetServerRequestDataType.TSDEVICENETSERVER_REQUEST_AUTHORIZATION,
    }
}

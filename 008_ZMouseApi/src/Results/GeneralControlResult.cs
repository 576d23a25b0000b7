namespace ZMouseApi.Results
{
    public enum GeneralControlResult : byte
    {
        //mouse responses 
        Success = 0,
        FailureGeneral = 1,
        FailureMouseBusy = 2,
        FailureInvalidParameter = 3,
        FailureUnsupportedCommandOrOption = 4,
        FailureTimeout = 5,
        //Client exceptions
        ClientException = 128,
        ClientProtocolError = 129,
        ClientTimeout = 130,
        ClientInvalidState = 131,
    }
}

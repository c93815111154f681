// Stand-in for the maker's common library TSCommon: the kinds of product web links.
namespace TSCommon
{
    public enum ProductLinkType
    {
        Homepage,
        Store,
        UserGuide,
        ProductSupport,
        ProductInstructions,
        ProductServices,
        OnlineSupport,
        RegisterUrl,
        KnowLearn,
        PrivacyPolicy,
        MyAccountHelp,
        AccountTwofaVerification,
        PhoneRoomUserGuideLink,
        FoneToolAddress,
        Android_Support,
        E_PHOTOENHANCER,
        Ins_CQA,
        Ins_ProductBuy,
        Ins_UserAgreement,
        Ins_PrivacyPolicy,
        Ins_ForgetPassword,
        Ins_SecureFolder,
        kProductLinkType_Purchase,
        kProductLinkType_Custservice,
        kProductLinkType_MacSupport,
        kProductLinkType_RegisterQuery,
        kProductLinkType_RegisterSuccessNaviWebUrl,
    }
}

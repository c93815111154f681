// Stands in for the native WeChat backup extraction, database decryption and analysis library
// (AndroidWeChatDataBackup.AndroidWeChatClass). The native engine is not here: the init calls do
// nothing and every extract/decrypt/analyse call answers Failed and writes no output.
namespace AndroidWeChatDataBackup
{
    public class AndroidWeChatClass
    {
        public const int Failed = 1;

        public void InitDomesticAndroidBackupExtract() { }
        public int ExtractDomesticAndroidBackupFiles(int backupType, int mode, string backupFile, string outputPath) => Failed;
        public void InitAndroidWechatDecrypt() { }
        public int DecryptAndroidWechatDB(int backupType, bool overwrite, string sourcePath, string outputPath, ref string uin) => Failed;
        public int InitAndroidDBAnalysis(string configPath) => Failed;
        public int AnalyzeDataBase(string json, string configPath) => Failed;
    }
}

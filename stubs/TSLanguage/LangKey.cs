// Stand-in for the maker's language-key library TSLanguage: each key names the language
// dictionary entry of the same name.
namespace TSLanguage.DataKeys
{
    public static class LangKey
    {
        public const string google_drive_show_call_in = nameof(google_drive_show_call_in);
        public const string google_drive_show_call_out = nameof(google_drive_show_call_out);
        public const string google_drive_show_missed_call = nameof(google_drive_show_missed_call);
        public const string add_spouse = nameof(add_spouse);
        public const string add_child = nameof(add_child);
        public const string add_mother = nameof(add_mother);
        public const string add_father = nameof(add_father);
        public const string add_parent = nameof(add_parent);
        public const string add_brother = nameof(add_brother);
        public const string add_sister = nameof(add_sister);
        public const string add_friends = nameof(add_friends);
        public const string add_relative = nameof(add_relative);
        public const string add_manager = nameof(add_manager);
        public const string add_reference = nameof(add_reference);
        public const string add_assistant_manager = nameof(add_assistant_manager);
        public const string add_partner = nameof(add_partner);
        public const string add_common_people = nameof(add_common_people);
    }
}

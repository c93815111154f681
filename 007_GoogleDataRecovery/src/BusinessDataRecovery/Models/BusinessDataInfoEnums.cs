namespace BusinessDataRecovery.Models
{
    public static class BusinessDataInfoEnums
    {
        /// <summary>
        /// Tab codes of CurrentTbSelectedInfoType, in the order of the SelectedInfoType enum.
        /// </summary>
        public static class BusinessMoreInfoType
        {
            /// <summary>
            /// These numbers must stay in step with the SelectedInfoType enum; reordering one
            /// without the other selects the wrong tab.
            /// </summary>
            public const int WallPaper = 0;
            public const int AnimatedGifs = 1;
            public const int Audio = 2;
            public const int Document = 3;
            public const int Images = 4;
            public const int ProfilePhotos = 5;
            public const int ReplyAttachments = 6;
            public const int Stickers = 7;
            public const int Video = 8;
            public const int VoiceNotes = 9;
        }
    }
}

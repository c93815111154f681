using System.Windows;
using System.Windows.Media.Animation;

namespace UltData_Android.Themes.Controls {
    /// <summary>
    /// 場所を取得することができる
    /// </summary>
    public interface IChildInfo {
        /// <summary>
        /// アイテムの場所を返す
        /// </summary>
        /// <param name="itemIndex">アイテムナンバー</param>
        /// <returns>場所</returns>
        Rect GetChildRect(int itemIndex);
    }
}

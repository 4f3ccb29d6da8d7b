/*
 * Keeps ready-made PropertyChangedEventArgs for strTest and clrTest; nameof makes each
 * PropertyName equal its field's name.
 */
namespace UCM
{
    public static class uProps
    {
        public static readonly System.ComponentModel.PropertyChangedEventArgs strTest = new System.ComponentModel.PropertyChangedEventArgs(nameof(strTest));
        public static readonly System.ComponentModel.PropertyChangedEventArgs clrTest = new System.ComponentModel.PropertyChangedEventArgs(nameof(clrTest));
    }
}

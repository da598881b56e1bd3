/*
 * Declares a generic callback that receives the changed element of type TObject together with an
 * info string.
 */
namespace torneTec.SignalEditor.ViewLibrary
{
    public delegate void ElementChangedEventHandler<TObject>(TObject element, string info);
}

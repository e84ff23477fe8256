
/*
 * Declares a handler taking a sender and an OFCPropertyChangedEventArgs argument.
 */
namespace ZenleRix.Utils
{
    public delegate void BRAVAFENPropertyChangedEventHandler(object sender, OFCPropertyChangedEventArgs e);
}

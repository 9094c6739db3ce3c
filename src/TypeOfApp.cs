/// the kind of a banner's app, sent by the ad service as an int
public enum TypeOfApp
{
    Native,
    Admob
}

/// the banner size asked of the ad service, sent as an int
public enum ImageFactor
{
    OneTwo,
    OneOne,
    FourThree,
    TowFive,
    FourFive
}

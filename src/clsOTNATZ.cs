namespace clsOTNATZ
{
}

namespace clsTANTO
{
}

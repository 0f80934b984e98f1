namespace clsTAXMF
{
}

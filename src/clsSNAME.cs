namespace clsSNAME
{
}

namespace AorFramework
{
}

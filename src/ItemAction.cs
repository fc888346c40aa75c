namespace fenmevan
{
   internal delegate bool ItemAction(SettingsItem i); //Ret - availability

}

/*
 * Setup data: server time plus URL and hash strings for config, assets and localization files, and
 * asset sources.
 */
using System;

public class ParsedConfigSetup
{
    public int serverTime;

    public string config_file_url = String.Empty;
    public string config_file_hash = String.Empty;
    public string asset_file_url = String.Empty;
    public string asset_file_manifest = String.Empty;
    public string asset_file_hash = String.Empty;
    public String[] asset_sources = new string[0];

    public string localization_file_url = String.Empty;
    public string localization_file_hash = String.Empty;
}

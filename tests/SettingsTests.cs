/*
 * Round-trips the five connection settings through the registry with Support.Store and checks how
 * GetConStringPg builds the connection string from AppParameters. The tests share the static
 * AppParameters, so each one loads what it needs first.
 */
using Xunit;
using PostgreSQLTEst;

public class SettingsTests
{
    static string[] Current()
    {
        return new[] { AppParameters.szHost, AppParameters.szPort, AppParameters.szUid, AppParameters.szSfr, AppParameters.szDatabase };
    }

    static void StoreAndClear(string host, string port, string user, string password, string database)
    {
        Support.Store(host, port, user, password, database);
        // Clearing the statics after storing proves that the values read next come back from the
        // registry.
        AppParameters.szHost = AppParameters.szPort = AppParameters.szUid = AppParameters.szSfr = AppParameters.szDatabase = "";
    }

    [Fact]
    public void RegistryKeepsTheFiveValuesOrFallsBackToTheDefaults()
    {
        StoreAndClear("dbhost", "5433", "clerk", "secret", "shop");
        Utilities.GetRegParamsPg();
        Assert.Equal(new[] { "dbhost", "5433", "clerk", "secret", "shop" }, Current());

        Utilities.GetDfltRegParamsPg();
        string[] defaults = Current();
        // An empty database name makes GetRegParamsPg fall back to the values GetDfltRegParamsPg
        // sets, which were captured just before.
        StoreAndClear("dbhost", "5433", "clerk", "secret", "");
        Utilities.GetRegParamsPg();
        Assert.Equal(defaults, Current());
    }

    [Fact]
    public void ConnectionStringUsesLocalhostAndSuffixesAllButTheDefaultPassword()
    {
        Utilities.GetDfltRegParamsPg();
        string defaultPassword = AppParameters.szSfr;
        // An empty host becomes localhost in the string. The default password passes through
        // unchanged, while any other password gets a suffix appended, and that suffixed value is
        // written back to szSfr and used in the string.
        AppParameters.szHost = "";
        Utilities.GetConStringPg();
        Assert.Equal(defaultPassword, AppParameters.szSfr);
        Assert.Equal(string.Format("Server=localhost;Port=5432;User Id=postgres;Password={0};Database=dvdrental;", defaultPassword), AppParameters.sCnstr);

        AppParameters.szSfr = "secret";
        Utilities.GetConStringPg();
        Assert.StartsWith("secret", AppParameters.szSfr);
        Assert.NotEqual("secret", AppParameters.szSfr);
        Assert.Contains(";Password=" + AppParameters.szSfr + ";", AppParameters.sCnstr);
    }
}

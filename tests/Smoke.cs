namespace WeldaTix.Tests { public class Smoke { [Xunit.Fact] public void Ok() {} } }

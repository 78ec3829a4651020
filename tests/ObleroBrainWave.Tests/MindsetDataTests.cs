using System;
using Mindset;
using Xunit;

public class MindsetDataTests
{
	[Fact]
	public void StrongAlphaWinsOverWeakBeta()
	{
		// Raw EEG as the headset reader feeds it: 512 samples/s, 10 Hz alpha plus a weak 20 Hz beta.
		var data = new MindsetData(5);
		data.dataPoorsgn = 0;
		for (int n = 0; n < 6 * data.SAMPLE_RATE; n++)
		{
			double t = (double)n / data.SAMPLE_RATE;
			data.dataRaw = (float)(100 * Math.Sin(2 * Math.PI * 10 * t) + 20 * Math.Sin(2 * Math.PI * 20 * t));
			data.UpdateData();
		}
		float[] bands = data.GetDataValues();
		for (int i = 0; i < bands.Length; i++)
			if (i != data.ALPHA_KEY)
				Assert.True(bands[data.ALPHA_KEY] > bands[i], $"band {i} = {bands[i]} >= alpha {bands[data.ALPHA_KEY]}");
		Assert.True(bands[data.BETA_KEY] > bands[data.GAMMA_KEY]);
	}
}

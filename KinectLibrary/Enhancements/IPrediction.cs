/*
 * Predicts the next hand's fingertips from past hands and a weight.
 */
using System.Collections.Generic;

namespace SLA.KinectLibrary.Enhancements
{
	public interface IPrediction
	{
		Hand PredictedHandState(List<Hand> history, double weight);
	}
}

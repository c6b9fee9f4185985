/*
 * Groups a span snapshot and a span-evaluate snapshot; both fields have no initializer and start
 * null.
 */
using System;

[Serializable]
public class SaveNpcAttributeSpeedModule
{
	public SaveNpcAttributeSpeedSpanController SaveNpcAttributeSpeedSpanController;

	public SaveNpcAttributeSpeedSpanEvaluateController SaveNpcAttributeSpeedSpanEvaluateController;
}

/*
 * Parses a ';'-separated list of variable operations, such as 'score+5' or 'lives=$maxLives', at
 * load time. It then applies them to the logic manager's variables each time the action runs.
 * loadFromJson turns every piece into a CalcVarOperation.Set stored in myExpressions, building the
 * operand either from a literal or from another variable referenced with '$'. process commits
 * these operations in load order and then completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ni.algo.collection;
using ni.ee;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.actions
{

    public class ChangeVariablesAction : ActionBase
    {
        #region variables

        /// <summary>
        /// Operations committed by process, in the order their expressions appeared in the json.
        /// </summary>
        private readonly AutoArray<CalcVarOperation> myExpressions = new AutoArray<CalcVarOperation>(8);
        #endregion variables


        /// <summary>
        /// Collects the operand variables created while parsing, one per parsed expression.
        /// </summary>
        public List<CalcVarBase> myVariables = new List<CalcVarBase>();

        public ChangeVariablesAction()
            : base()
        { }

        #region ActionBase implementation
        public override ActionBase createInstance()
        {
            return new ChangeVariablesAction();
        }

        static readonly Str strRule      = Str.create("rule");
        static readonly Str strResult    = Str.create("result");
        private delegate ICalcVarExpression OPDelegate(CalcVarBase varyResult, VariableExpression left, VariableExpression right);
        
        /// <summary>
        /// Splits the expression on op. The left piece names the logic manager variable to change
        /// and the right piece is the operand. The resulting Set writes the expression's result
        /// back into that variable when committed.
        /// </summary>
        private void process(string expression, char op, OPDelegate opDelegate)
        {
            LogicManager logicManager = Core.logicManager;
            CalcVarBase vary;
            CalcVarBase operand;
            string[] strArray = expression.Split(op);
            // A '$' prefix makes the operand another variable. A float variable named after the
            // target is seeded with that variable's current value and kept in step by a rule that
            // depends on it, and the referenced variable itself becomes the operand.
            if (strArray[1].StartsWith("$")) {
                CalcVarBase vary2 = logicManager.getVariable(Str.create(strArray[1].Substring(1)));
                System.IComparable aim() {
                    float num = TypeConvert.asFloat(vary2.getValue());
                    return num;
                }
                vary = new CalcVarFloat(Str.create(strArray[0]), TypeConvert.asFloat(vary2.getValue()), 0f, string.Empty);
                CalcRule rule = logicManager.addRule(ChangeVariablesAction.strRule, new CalcVarBase[] { vary2 }, vary);
                rule.delegateCalcFunction = aim;
                operand = vary2;
            }
            else {
                // Otherwise the literal is parsed into a new variable. For example, 'score+5'
                // gives a variable named score holding 5, which serves as the right operand.
                vary = CalcVarBase.createFromStringValue(Str.create(strArray[0]), strArray[1]);
                operand = vary;
            }
            // Scratch variable that receives the expression's result before Set copies it.
            CalcVarBase varyResult = CalcVarBase.createFromStringValue(ChangeVariablesAction.strResult, "0");
            ICalcVarExpression operation = opDelegate(varyResult, new VariableExpression(logicManager.getVariable(Str.create(strArray[0]))), new VariableExpression(operand));
            myExpressions.add(new CalcVarOperation.Set(logicManager.getVariable(Str.create(strArray[0])), operation));
            this.myVariables.Add(vary);
        }

        private ICalcVarExpression createAddOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right) {
            return new AddExpression(varyResult, left, right);
        }

        private ICalcVarExpression createMinusOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right) {
            return new MinusExpression(varyResult, left, right);
        }

        private ICalcVarExpression createMulOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right) {
            return new MulExpression(varyResult, left, right);
        }

        /// <summary>
        /// Assignment ignores the left operand and uses only the right value.
        /// </summary>
        private ICalcVarExpression createAssignmentOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right) {
            return new AssignmentExpression(varyResult, right);
        }

        /// <summary>
        /// Operators are checked in the fixed order +, -, =, *. An expression with no operator is
        /// silently skipped. A "-" in an expression that also has "=", such as a=-1, is parsed as
        /// assignment.
        /// </summary>
        private void processOperation(string expression) {
            if (expression.Contains("+")) {
                process(expression, '+', new OPDelegate(createAddOperation));
                return;
            }
            if (expression.Contains("-") && !expression.Contains("=")) {
                process(expression, '-', createMinusOperation);
                return;
            }
            if (expression.Contains("=")) {
                process(expression, '=', createAssignmentOperation);
                return;
            }
            if (expression.Contains("*")) {
                process(expression, '*', createMulOperation);
            }
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            string strExpressions = json.getString("variables", string.Empty);

            // A trailing ';' produces an empty piece, which processOperation skips.
            string[] expressions = strExpressions.Split(';');
            foreach(string expr in expressions)
            {
                this.processOperation(expr);
            }
        }

        override public void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);


            // Operations run one after another, so a later expression sees the effect of an
            // earlier one on the same variable.
            for (int n = 0; n < myExpressions.size(); n++)
            {
                myExpressions[n].commit();
            }

            complete();
        }
        #endregion ActionBase implementation
    }

}
